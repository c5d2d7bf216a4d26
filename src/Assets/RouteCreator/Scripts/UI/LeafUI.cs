using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// Hijo de cada rama, representa el &uacute;ltimo nivel del menu de &aacute;rboles 
/// lo que ser&aacute; desplegado una vez el usuario seleccione 
/// una categor&iacute;a espec&iacute;fica para ver.
/// </summary>
namespace RouteCreator.UI
{

public class LeafUI : MonoBehaviour
{
    public Sprite sprite;

    public Sprite normal;
    public Sprite hover;

    public Image image;
    protected internal Canvas Canvas { get; set; }

    [SerializeField] protected UnityEvent onClick;

    [Zenject.Inject] private TMRuntimeMenu runtimeMenu;

    void Awake()
    {
        SetSprite();
    }


    public void PointerEnter(){
      normal = sprite;
      SetSprite(hover);
    }

    public void PointerExit(){
      SetSprite(normal);
    }

    public void SetSprite(Sprite newSprite){
      sprite = newSprite;
      SetSprite();
    }

    private void SetSprite(){
      image.sprite = sprite;
    }

    public void SetPositionAndRotation(Vector3 pos, Quaternion q){
        transform.SetParent(Canvas.transform);
        transform.SetPositionAndRotation(pos, q);
    }

    public void HandleUIButtonClick()
    {
      if (runtimeMenu.IsAnyDevelopPanelOpen()) return;
      onClick?.Invoke();
    }
 }

}
