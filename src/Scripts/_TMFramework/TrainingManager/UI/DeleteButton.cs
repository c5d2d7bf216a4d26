/*
 * On Awake it adds HandleOnClick to the Button on the same GameObject, and on destroy it removes
 * every listener from that button, including ones added elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    [System.Serializable]
    public class DeleteButton : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(HandleOnClick);
        }

        public void HandleOnClick()
        {

        }
        private void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
