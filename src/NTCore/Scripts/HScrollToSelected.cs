using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Inspiration:
// http://answers.unity3d.com/answers/977047/view.html
// http://forum.unity3d.com/threads/scrollrect-to-selected-object-when-using-keyboard-d-pad.259393
// http://forum.unity3d.com/threads/scroll-view-and-keyboard-controls.268619
[RequireComponent(typeof(ScrollRect))]
public class HScrollToSelected : MonoBehaviour
{
	public float scrollSpeed=10f;

    // ScrollRect required components
    private ScrollRect m_ScrollRect;
    private RectTransform m_RectTransform; // the RectTransform of the ScrollRect
    private RectTransform m_ContentRectTransform; // the RectTransformof the UI Element (GameObject)

    // Selected GameObject required components
    private RectTransform m_SelectedRectTransform; // the RectTransform of the Selected Object inside of ScrollRect	 

    void Awake()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        m_RectTransform = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
		// GameObject object need selectable components
        m_ContentRectTransform = m_ScrollRect.content;
    }

    void Update()
    {
        UpdateScrollToSelected();
    }

	public Image UpArrowContent;
    public Image DownArrowContent;

    private void UpdateScrollToSelected()
    {		
		// get the Selected object
		GameObject m_SelectedGO = EventSystem.current.currentSelectedGameObject;

		// Nothing selected means no scrolling and no arrow update.
		if (m_SelectedGO == null) return;

        // Is the object inside of the ScrollView?
		if (m_SelectedGO.transform.parent != m_ContentRectTransform.transform)
        {
			// Maybe you want here to check if the selected element is the parent or child of the ScrollView
            // Then, you can deselect parent or child.

            // For now this method just doing nothing.
            return;
        }

		// at this point, we are sure the Selected object has the ScrollRect as Parent

		// Get RectTransform of that object
		m_SelectedRectTransform = m_SelectedGO.GetComponent<RectTransform> ();

		// Calculating the distance between the ScrollRect position and Selected position
		// The result of distance between the rects is not negative.
		Vector3 distance = m_RectTransform.localPosition - m_SelectedRectTransform.localPosition;
		
		// Decide if we have space for screening or not.
		float size = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;              
		float position2 = m_ContentRectTransform.rect.height - distance.y; 
		// Converts the normalized scroll into pixels of scrollable range. Content 1000, viewport
		// 400 and normalized 0.5 give 0.5 × 600 = 300.
		float position = m_ScrollRect.normalizedPosition.y * size;

		// Experimental! Depends of the ScrollRect configuration and resolution.      
		float more_position = position- (m_SelectedRectTransform.rect.height/2) +  (m_RectTransform.rect.height);      
		float minus_position = position+ (m_SelectedRectTransform.rect.height/2);


		// Calculation moving grater than zero (going down): {" position2 - ( position - (m_HorizonselectedRectTransform.rect.height /2) +  (m_RectTransform.rect.height) ) "}         
		if (position2 > more_position)      
		{               
			// update position calculating the difference between the selected rect and the more_position
			float valor = position2 - more_position;           
			// After that, we sum this new valor in the old normalized. This will be more_position updated.
			float value = position+valor;                
			// Then, we need to normalize this valor(-> / size).
			float SetValue = (float)Mathf.RoundToInt((value / size)*100) / 100;

			// vertical movement on ScrollRect                      
			m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, SetValue), scrollSpeed * Time.deltaTime); 
		} 


		// Calculation moving less than zero[-] (going up): {" position2 - ( position - (m_HorizonselectedRectTransform.rect.height /2) +  (m_RectTransform.rect.height) ) "}    
		if (position2 < minus_position)     
		{                
			// update position calculating the difference between the selected rect to minus_position
			float valor = position2 - minus_position; 
			// After that, we sum this new valor in the old normalized. This will be minus_position updated.
			float value = position+valor;

			// Then, we need to normalize this valor(-> / size).
			float SetValue = (float)Mathf.RoundToInt((value / size)*100) / 100;

			// vertical movement on ScrollRect                     
			m_ScrollRect.normalizedPosition = Vector2.Lerp(m_ScrollRect.normalizedPosition, new Vector2(0, SetValue), scrollSpeed * Time.deltaTime);      
		} 


		// Arrows fade over 0.4 s. Near the top, the up arrow hides and the down arrow shows.
		if(m_ContentRectTransform.anchoredPosition.y <= m_SelectedRectTransform.rect.height + m_SelectedRectTransform.rect.height /2)
		{             
			UpArrowContent.CrossFadeAlpha(0, 0.4f, false);
            DownArrowContent.CrossFadeAlpha(1, 0.4f, false);
		}else{
			UpArrowContent.CrossFadeAlpha(1, 0.4f, false);
		             
            // The down arrow hides once the content's position is within 220 units of its height.
            if (m_ContentRectTransform.sizeDelta.y < m_ContentRectTransform.localPosition.y + 220)
				DownArrowContent.CrossFadeAlpha(0, 0.4f, false);
			else
            	DownArrowContent.CrossFadeAlpha(1, 0.4f, false);
		}
    }
}
