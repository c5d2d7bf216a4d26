/*
 * Fills the free-practice menu grid with a non-selectable parameters header, a selection button
 * for each parameter in the simulation parameter database, and then a button for each course in
 * the FreePracticeScreenData. Course buttons are linked with explicit navigation: Back leads down
 * to the first course and each course down to the next. The last course leads down to Back, and
 * Back leads up to the last course, closing a loop. The sprite atlas is requested at injection and
 * may arrive later. The first and last sprites are only changed if it is ready when the component
 * is shown. Afterwards the layout is refreshed and the first course selected.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Exercise;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.U2D;

namespace TellaDor.HUD
{
    public class HCOM_CoursesTeachingPlan : AbstractParametersHComponent
    {
        private Param[]                 exerciseParameters;
        private HDES_CoursesTeachingPlan coursesDescriptor;
        /// <summary>
        /// Holds the exercises of the screen data most recently shown.
        /// </summary>
        private Exercises               _courses = null;
        private bool initialized = false;
        private ScrollRect _cachedUIDragScrollView;
        private SpriteAtlas atlas;
        /// <summary>
        /// The runtime type name, so subclasses get their own ID.
        /// </summary>
        public override string ComponentID => GetType().ToString();

        private void Awake()
        {
            _cachedUIDragScrollView = GetComponent<ScrollRect> ();
        }

        [Zenject.Inject]
        void OnInject()
        {
            // The atlas is taken from the return value and replaced when HandleOnAtlasReady fires.
            atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady (UnityEngine.Object commonAtlas)
        {
            // The as-cast leaves atlas null if the loaded object is not a SpriteAtlas, which skips
            // the sprite changes in ShowComponent.
            atlas = commonAtlas as SpriteAtlas;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent ( screen, descriptor );

            coursesDescriptor  = (HDES_CoursesTeachingPlan) descriptor;
            MenuGrid           = coursesDescriptor.GridGameObject;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical   ();
        }

        public override void ShowComponent ( object screenData )
        {
            // screenData.GetType throws on null, and the cast below throws for any other data
            // type.
            logger.Log("Showing component [" + ComponentID + "]" + " data [" + screenData.GetType().ToString() + "]");

            var _free_practice_screen_data = (FreePracticeScreenData) screenData;
            _courses          = _free_practice_screen_data.Exercises;
            HWidget            last_course   = null;
            HWidget            first_course  = null;
            Button              btn_first     = null;
            Button              btn_last      = null;

            //Añdimos el boton de parametros no seleccionable
            HWidget label = _guiService.CreateHUDElement ( HWID_ExerciseParamHUnselectableButton.ToString (), MenuGrid.gameObject );
            label.ParentComponent = this;
            label.ApplyData ( Localization.Get ( "Locution_1432" ) );
            // The header's Button becomes btn_first, so the FIRST or ALONE sprite lands on the
            // header rather than on a course.
            if ( btn_first == null ) btn_first = label.GetComponent<Button> ();

            // Under the parameters' header, a button for each parameter of the database.
            foreach ( ExerciseParam param in injectedConfiguration.OriginalSimParametersDB.Parameters )
            {
                // The element type is looked up by the parameter's runtime type name; the cast
                // throws if the created widget is not a selection button.
                var paramButton = (HWID_ExerciseParameterHSelectionButton) _guiService.CreateHUDElement ( param.GetType ().ToString (), MenuGrid.gameObject );
                paramButton.ParentComponent = this;
                paramButton.SetExerciseParam ( param );
            }

            for ( int i = 0; i < _courses.Course.Length; i++ )
            {
                HWidget course = _guiService.CreateHUDElement ( HButtonCourseAction.ToString (), MenuGrid.gameObject );
                course.ParentComponent = this;
                // The first course points up to Back, and Back gets this course as its down
                // neighbour while keeping its own up neighbour.
                if ( first_course == null )
                {
                    first_course = course;

                    var nav = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnDown = course.GetComponent<Button>()
                        , selectOnUp = coursesDescriptor.BackButton.navigation.selectOnUp
                    };

                    coursesDescriptor.BackButton.navigation = nav;
                    // Navigation is a struct, so Back already holds its own copy; changing nav
                    // here only affects what the course button receives.
                    nav.selectOnDown     = null;
                    nav.selectOnUp =  coursesDescriptor.BackButton;
                   
                    
                    course.GetComponent<Button>().navigation = nav; //Le pasamos al boton de course el vertical de back
                    course.KeyNavegation = nav;
                }
                else
                {
                    // The previous course gets this one as its down neighbour and keeps its up
                    // neighbour; this course points up to the previous one with nothing below yet.
                    var nav = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnDown = course.GetComponent<Button>()
                        , selectOnUp = last_course.GetComponent<Button>().navigation.selectOnUp
                    };
                    last_course.GetComponent<Button>().navigation = nav; //Le pasamos al boton de course en la penultima posición el vertical de back
                    last_course.KeyNavegation = nav;

                    nav.selectOnDown = null;
                    nav.selectOnUp = last_course.GetComponent<Button>();

                    course.GetComponent<Button> ().navigation = nav;
                    course.KeyNavegation = nav;
                }


                course.ApplyData ( _courses.Course[i] );
                btn_last       = course.GetComponent<Button> ();
                last_course    = course;

                if ( _cachedUIDragScrollView != null )
                {
                    var scroll_view = course.UIDragScrollViewComponent;

                    if ( scroll_view != null )
                        scroll_view = _cachedUIDragScrollView;
                }
            }
            
            // Closes the loop. Example with courses A and B: A goes up to Back and down to B; B
            // goes up to A and down to Back; Back goes down to A and up to B.
            if (last_course != null)
            {
                var nav = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnDown = coursesDescriptor.BackButton
                    , selectOnUp = last_course.GetComponent<Button>().navigation.selectOnUp
                };

                last_course.GetComponent<Button>().navigation = nav;
                last_course.KeyNavegation = nav;

                // Back keeps its existing down neighbour, the first course, and gains the last
                // course as its up neighbour.
                nav.selectOnDown = coursesDescriptor.BackButton.navigation.selectOnDown;
                nav.selectOnUp = last_course.GetComponent<Button>();

                coursesDescriptor.BackButton.navigation = nav;
            }
            

            if (btn_first != null && atlas != null)
            {
                Button firstBTN = btn_first.GetComponent<Button>();
                // FIRST is used when there are two or more courses and ALONE when there is at most
                // one.
                if (_courses.Course.Length > 1)
                {
                    HSelectionButton.ChangeSprite(firstBTN, BUTTON_POSITION_SPRITE.FIRST,atlas);
                }
                else
                {
                    HSelectionButton.ChangeSprite(firstBTN, BUTTON_POSITION_SPRITE.ALONE, atlas);
                }
            }
    if (btn_last != null && atlas != null)
    {
        Button lastBTN = btn_last.GetComponent<Button>();
        // The LAST sprite is skipped when the last button is the same as the first.
        if (btn_last != btn_first)
        {
            HSelectionButton.ChangeSprite(lastBTN, BUTTON_POSITION_SPRITE.LAST, atlas);
        }
    }
            
            // Layout is recalculated after all children are added, so the grid sizes match the new
            // buttons.
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical   ();
      
            //Baypass deselección
          
            if (first_course != null)
                EventSystem.current.SetSelectedGameObject (first_course.gameObject);
        }

        public void OnDrag ( PointerEventData eventData )
        {
        }
    }
}
