/*
 * Builds a course's exercise list: a header showing the course name, then one button per exercise,
 * all created under the descriptor's grid. Each exercise button is linked into an explicit up/down
 * navigation chain that starts and ends at the descriptor's back button, so directional focus
 * wraps around the list. Injection prepares the button lookup and requests the shared sprite
 * atlas, and InitializeComponent takes the grid from the descriptor. ShowComponent must come after
 * both, since it uses them to build, style and focus the list.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_ExercisesTeachingPlan : AbstractParametersHComponent
	{
		/// <summary>
		/// Reports the runtime type's full name, so a subclass gets its own ID.
		/// </summary>
		public override string ComponentID {
			get {
				return this.GetType ().ToString ();
			}
		}

		Exercises.Exercise[] _exercises = null;

		/// <summary>
		/// Exercise buttons of the shown course keyed by exercise ID, cleared and refilled on each
		/// ShowComponent.
		/// </summary>
		Dictionary<string, HWidget> menuButtons;
		private Param[] exerciseParameters;

		private HDES_ExercisesTeachingPlan exercisesDescriptor;

		bool initialized = false;
		/// <summary>
		/// While this is null, ShowComponent skips all sprite changes.
		/// </summary>
		SpriteAtlas atlas;

		ScrollRect _cachedUIDragScrollView;

		void Awake(){
			_cachedUIDragScrollView = GetComponent <ScrollRect>();
		}
		[Inject]
		void Initialize() 
		{
			// The flag keeps a second injection pass from replacing the dictionary and requesting
			// the atlas again.
			if(!initialized)
			{
				initialized = true;
				menuButtons = new Dictionary<string, HWidget>();
				// The returned value is kept for now and is overwritten when HandleOnAtlasReady
				// runs.
				atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
			}
		}
		private void HandleOnAtlasReady(object commonAtlas)
		{
			atlas = (SpriteAtlas)commonAtlas;
		}

		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);
			// A descriptor of another type throws InvalidCastException here; the grid and back
			// button used later both come from this cast.
			exercisesDescriptor = (HDES_ExercisesTeachingPlan)descriptor;
            MenuGrid = exercisesDescriptor.GridGameObject;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }
        /// <summary>
        /// Handles drag events.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnDrag(PointerEventData eventData){
			
		}

		/// <summary>
		/// Shows the component.
		/// </summary>
		/// <param name="screenData">Screen data.</param>
		public override void ShowComponent (object screenData)
		{
			HUDTeachingPlanScreenData screenCast = (HUDTeachingPlanScreenData)screenData;
			_exercises = screenCast.course.Exercise;

			HWidget previousWidget = null;
			HWidget firstWidget = null;
			Button firstButton = null;
			Button lastButton = null;

			menuButtons.Clear ();

			HWidget header = _guiService.CreateHUDElement(HWID_ExerciseParamHUnselectableButton.ToString(), MenuGrid.gameObject);
			header.ParentComponent = this;
			header.ApplyData (screenCast.course.Name);

			// firstButton is always null at this point, so the header's Button, not the first
			// exercise's, is the one styled as first.
			if (firstButton == null)
				firstButton = header.GetComponent<Button> ();

			for (int i = 0; i < _exercises.Length; i++)
			{
				HWidget buttonWidget = _guiService.CreateHUDElement(HButtonExerciseAction.ToString(), MenuGrid.gameObject);
				buttonWidget.ParentComponent = this;
				if (firstWidget == null) {
					firstWidget = buttonWidget;
					// Navigation is a struct, so each assignment stores a copy and this local can
					// be changed again without altering the button already set.
					Navigation navigationBase = new Navigation ();
					navigationBase.mode = Navigation.Mode.Explicit;
					navigationBase.selectOnDown = buttonWidget.GetComponent<Button> ();
					// The back button keeps its existing up target and now goes down to the first
					// exercise, which goes up to the back button; its down link stays null until
					// the next exercise or the closing step fills it.
					navigationBase.selectOnUp = exercisesDescriptor.BackButton.navigation.selectOnUp;
					exercisesDescriptor.BackButton.navigation = navigationBase;

					navigationBase.selectOnDown = null;
					navigationBase.selectOnUp = exercisesDescriptor.BackButton;
					buttonWidget.GetComponent<Button> ().navigation = navigationBase;
					buttonWidget.KeyNavegation = navigationBase;
				} else {
					Navigation navigationBase = new Navigation ();
					navigationBase.mode = Navigation.Mode.Explicit;
					navigationBase.selectOnDown = buttonWidget.GetComponent<Button> ();
					// The previous button keeps its up link and gains a down link to this one, and
					// this one points up to it. With exercises A and B, after this pass A.up =
					// back, A.down = B, B.up = A.
					navigationBase.selectOnUp = previousWidget.GetComponent<Button> ().navigation.selectOnUp;
					previousWidget.GetComponent<Button> ().navigation = navigationBase;
					previousWidget.KeyNavegation = navigationBase;


					navigationBase.selectOnDown = null;
					navigationBase.selectOnUp = previousWidget.GetComponent<Button> ();
					buttonWidget.GetComponent<Button> ().navigation = navigationBase;
					buttonWidget.KeyNavegation = navigationBase;
				}

                buttonWidget.ApplyData(_exercises [i]);

				lastButton = buttonWidget.GetComponent<Button> ();

                previousWidget = buttonWidget;

				if (_cachedUIDragScrollView != null) {
					ScrollRect uiDragScrollViewComponent = buttonWidget.UIDragScrollViewComponent;
					if (uiDragScrollViewComponent != null) {
						uiDragScrollViewComponent = _cachedUIDragScrollView;
					}
				}
				// Dictionary.Add throws ArgumentException if two exercises share an ID.
				menuButtons.Add (_exercises [i].ID, buttonWidget);
			}

			// Closes the loop: the last exercise goes down to the back button, which keeps its
			// down link to the first exercise and now goes up to the last. With A and B: B.down =
			// back, back.up = B, back.down = A. With no exercises this is skipped and the back
			// button's navigation is untouched.
			if (previousWidget != null) {
				Navigation navigation = new Navigation ();
				navigation.mode = Navigation.Mode.Explicit;
				navigation.selectOnDown = exercisesDescriptor.BackButton;
				navigation.selectOnUp = previousWidget.GetComponent<Button> ().navigation.selectOnUp;
				previousWidget.GetComponent<Button> ().navigation = navigation;
				previousWidget.KeyNavegation = navigation;

				navigation.selectOnDown = exercisesDescriptor.BackButton.navigation.selectOnDown;
				navigation.selectOnUp = previousWidget.GetComponent<Button> ();
				exercisesDescriptor.BackButton.navigation = navigation;
			}

			if (firstButton != null && atlas != null) {
                var btn1 = firstButton.GetComponent<Button>();
				// The header gets the FIRST sprite when more than one exercise follows, and ALONE
				// for zero or one.
				if (_exercises.Length > 1)
				{
                    HSelectionButton.ChangeSprite(btn1, BUTTON_POSITION_SPRITE.FIRST, atlas);
                }
                else
				{
                    HSelectionButton.ChangeSprite(btn1, BUTTON_POSITION_SPRITE.ALONE, atlas);
                }
			}

			if (lastButton != null && atlas != null) {
				var btn2 = lastButton.GetComponent<Button>();
				// lastButton comes from the exercise loop, so this skips only when it is the same
				// object as the header's button.
				if (lastButton != firstButton)
				{
                    HSelectionButton.ChangeSprite(btn2, BUTTON_POSITION_SPRITE.LAST, atlas);
				}
			}



            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();

            // Focus starts on the first exercise, not the header; with no exercises nothing is
            // selected.
            if (firstWidget != null)
                EventSystem.current.SetSelectedGameObject(firstWidget.gameObject);
		}
	}
}
