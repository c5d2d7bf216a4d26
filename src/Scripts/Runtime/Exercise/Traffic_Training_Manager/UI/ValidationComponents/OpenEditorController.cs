/*
 * Button handler that opens the exercise editor only when no infraction is worth more points than
 * the exercise's total license points. When the check passes it saves the template and launches a
 * new exercise; otherwise it shows a popup.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{

  public class OpenEditorController : MonoBehaviour
  {
      
    [SerializeField] InfoPopupController popupController;
    [SerializeField] TMConfigMenu tmConfigMenu;
    
    [Inject]
    private ITrainingManagerEditorGlobalService _tmGlobal;
    
    private void Awake()
    {
            // The button's GameObject is hidden on Awake and stays hidden until something else
            // activates it.
            this.GetComponent<Button>().gameObject.SetActive(false);
    }

    public void OpenEditor() 
    {        
      if(CheckRequiredConditions())
      {
            _tmGlobal.SaveExerciseTemplate();
         tmConfigMenu.LaunchNewExercise();
            
      } else popupController.ShowPopup();
    }

    private bool CheckRequiredConditions()
    {
      System.Collections.Generic.List<TMInfraction> infractions = _tmGlobal.Exercise.TrainingManagerExercise.Infractions;
      int totalPoints = _tmGlobal.Exercise.TrainingManagerExercise.TotalLicensePoints;

      // A null infraction list passes the check. Equal points also pass, so 6 against a total of 6
      // passes while 7 fails.
      if(ObjectUtil.IsNotNull(infractions)){ 
                foreach (TMInfraction inf in infractions) { 
                        if (inf.Points > totalPoints) return false; 
                }
      }
      return true;
    }
  }
}
