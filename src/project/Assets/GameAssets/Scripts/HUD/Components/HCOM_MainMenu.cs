/*
 * Shows the main menu's free-practice, teaching-plan and disconnect buttons according to the
 * screen data. It also gives the first visible button its sprite, rewires navigation around hidden
 * buttons and hands initial focus to the event system. InitializeComponent must run before
 * ShowComponent, because ShowComponent reads the descriptor it stores.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_MainMenu : AbstractHComponent
    {
		#region AbstractHComponent implementation
        HDES_MainMenu mainMenuDescriptor;
        private SpriteAtlas atlas;

        [Inject]
        void Initialize() {
            // The returned atlas is kept at once, and HandleOnAtlasReady overwrites it when the
            // callback delivers the loaded asset.
            atlas = _guiService.GetSpriteAtlas("HUD_ComponentsAtlas.asset", HandleOnAtlasReady);
        }
        private void HandleOnAtlasReady(Object commonAtlas){
            atlas = (SpriteAtlas)commonAtlas;
        }

        public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);

            mainMenuDescriptor = (HDES_MainMenu)descriptor;

        }

		public override void ShowComponent (object screenData)
		{
			logger.Log("Showing component [" + ComponentID + "] data [" + screenData.GetType().ToString() + "]");

			// A screenData of any other type throws an InvalidCastException here, and a null one
			// fails on GetType above.
			FreePracticeScreenData fpData = (FreePracticeScreenData)screenData;
            mainMenuDescriptor.FreePracticeSelectable.gameObject.SetActive(fpData.FreeExercise.IsFreeExercise());
            mainMenuDescriptor.TeachingPlanSelectable.gameObject.SetActive(ObjectUtil.IsNotNull(fpData.Exercises) && fpData.Exercises.IsTeachingPlan());
            Selectable selectedElement;

			// Neither option is available, so Disconnect is the only visible button and gets the
			// stand-alone sprite.
			if (!fpData.FreeExercise.IsFreeExercise() && (!ObjectUtil.IsNotNull(fpData.Exercises) || !fpData.Exercises.IsTeachingPlan()))
			{
                HSelectionButton.ChangeSprite(mainMenuDescriptor.DisconnectSelectable as Button, BUTTON_POSITION_SPRITE.ALONE, atlas);
                selectedElement = mainMenuDescriptor.DisconnectSelectable;
			}
			else {
				// Only the teaching plan is available, so its button becomes the top of the list.
				if (!fpData.FreeExercise.IsFreeExercise())
				{
					HSelectionButton.ChangeSprite(mainMenuDescriptor.TeachingPlanSelectable as Button, BUTTON_POSITION_SPRITE.FIRST, atlas);
					selectedElement = mainMenuDescriptor.TeachingPlanSelectable;
				}
				else if (!ObjectUtil.IsNotNull(fpData.Exercises) || !fpData.Exercises.IsTeachingPlan())
				{
                    // Only free practice is shown, so links through the hidden teaching-plan
                    // button are bypassed with explicit navigation. Navigation is a struct, so
                    // each assignment copies it and reusing the variable is safe.
                    selectedElement = mainMenuDescriptor.FreePracticeSelectable;
					Navigation navigation = new Navigation();
					navigation.mode = Navigation.Mode.Explicit;
					// Free practice moves down to whatever teaching plan pointed down to, skipping
					// the hidden button.
					navigation.selectOnDown = mainMenuDescriptor.TeachingPlanSelectable.navigation.selectOnDown;
					navigation.selectOnUp = mainMenuDescriptor.FreePracticeSelectable.navigation.selectOnUp;
					mainMenuDescriptor.FreePracticeSelectable.gameObject.GetComponent<Button>().navigation = navigation;

					navigation.selectOnDown = mainMenuDescriptor.DisconnectSelectable.navigation.selectOnDown;
					// Disconnect moves up to whatever teaching plan pointed up to, which closes
					// the gap from the other side.
					navigation.selectOnUp = mainMenuDescriptor.TeachingPlanSelectable.navigation.selectOnUp;
					mainMenuDescriptor.DisconnectSelectable.gameObject.GetComponent<Button>().navigation = navigation;
				}
				else
                    selectedElement = fpData.FreeExercise.IsFreeExercise() ? mainMenuDescriptor.FreePracticeSelectable : mainMenuDescriptor.DisconnectSelectable;
            }
			// Both calls are needed: one sets the default focus and the other moves current focus
			// there, so keyboard or pad input starts on this button.
			EventSystem.current.firstSelectedGameObject = selectedElement.gameObject;
			EventSystem.current.SetSelectedGameObject(selectedElement.gameObject);
        }

		#endregion
	}
}
