using UnityEngine;
using UnityEngine.UI;
using TellaDor.HUD;

namespace TellaDor.HUD
{
	/// <summary>
	/// Abstract HDescriptor. It contains the HComponent settings, set trough Inpsector.
	/// </summary>
	public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
	{

		public InstructorCategoryComponent categoryComponent;

		/** 
		 * Static font for this instructor panel
		 * */
		[SerializeField]
		public Font staticArialFont;

		/** 
		 * Static font for this instructor panel
		 * */
		[SerializeField]
		public Font staticBureauFont;

		public GameObject SelectedGUIElement { get; set; }

		public GameObject PreviousGUIElement { get; set; }

		/**
		 * RootPanel container of this component
		 * */
		public RectTransform RootPanel { get; set; }

		public InstructorCategoryComponent CategoryComponent {
			get {
				return categoryComponent;
			}
		}

		[System.Serializable]
		public struct ArrayLedTimer
		{
			/** Minute / Second square dots */
			public Image MinuteSecondPoints;
			
			/** Hour / Minute square dots */
			public Image HourMinutePoints;
			
			/** Number destributed in array from the least to the most significant */
			/** Would store Tens of Minutes */
			[SerializeField]
			public Image[] NumbersTenMinute;
			
			/** Would store single unit of Minutes */
			public Image[] NumbersUnitMinute;
			
			/** Would store Tens of Hours */
			public Image[] NumbersTenHour;
			
			/** Numbers single unit of Hours */
			public Image[] NumbersUnitHour;
			
			/** Tens of Seconds */
			public Image[] NumbersTenSecond;
						
			/** Single Unit of Seconds */
			public Image[] NumbersUnitSecond;
		}

		[System.Serializable]
		public struct Bar
		{
			public float MinValue;
			public float MaxValue;
			public Image[] BarComponents;
		}


		[System.Serializable]
		public struct InstructorCategoryComponent
		{
			[SerializeField]
			public Image OpeningSprite;
			
			[SerializeField]
			public Button CategoryButton;
			
			[SerializeField]
			public GameObject[] CategoryOptions;
		}


		[System.Serializable]
		public struct LedBikeKilometer
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Image[] NumbersUnitThousand;
			
			/** Numbers represents on from 0 to 9 */
			public Image[] NumbersHundred;
			
			public Image[] NumbersTen;
			
			public Image[] NumbersUnit;

			public RectTransform UnitSlider;	
			public RectTransform TenSlider;	
			public RectTransform HundredSlider;				
		}

		[System.Serializable]
		public struct LedExtendedBikeKilometer
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Image[] NumbersHundredThousand;

			public Image[] NumbersTenThousand;

			public Image[] NumbersUnitThousand;
			
			/** Numbers represents on from 0 to 9 */
			public Image[] NumbersHundred;
			
			public Image[] NumbersTen;
			
			public Image[] NumbersUnit;

			public RectTransform UnitSlider;	
			public RectTransform TenSlider;	
			public RectTransform HundredSlider;				
		}

		[System.Serializable]
		public struct LedExtendedKilometer
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Image[] NumbersHundred;
			
			public Image[] NumbersTen;
			
			public Image[] NumbersUnit;

			public Image[] NumbersHundredThousand;
			
			public Image[] NumbersTenThousand;
			
			public Image[] NumbersUnitThousand;

			public Image[] NumbersMillion;
		}
		
		[System.Serializable]
		public struct LedGear
		{
			public Image LongGearArrow;
			
			public Image ShortGearArrow;
			
			/** Numbers represents on from 0 to 9 */
			[SerializeField]
			public Image[] Numbers;
		}

		[System.Serializable]
		public struct LedKilometer
		{
			public Image KilometerUnit;

			/** Number destributed in array from the least to the most significant */
			/** Would store hundreds  */
			[SerializeField]
			public Image[] NumbersHundred;
			
			public Image[] NumbersTen;
			
			public Image[] NumbersUnit;
		}

		[System.Serializable]
		public struct LedLitres
		{
			public Image DecimalPoint;
			
			/** Number destributed in array from the least to the most significant */
			/** Would store hundreds  */
			[SerializeField]
			public Image[] NumbersHundred;
			
			public Image[] NumbersTen;
			
			public Image[] NumbersUnit;
			
			public Image[] NumbersDecimal;
		}

		[System.Serializable]
		public struct LedLoeaderTachometer
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Image[] NumbersUnitThousand;
			
			/** Numbers represents on from 0 to 9 */
			public Image[] NumbersHundred;
			
			public Image[] NumbersTen;
			
			public Image[] NumbersUnit;

			public Image Point;

			public Image RPMIndicator;
		}

		[System.Serializable]
		public struct LedLoeaderVelocimeter
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Image[] NumbersTen;
			
			/** Numbers represents on from 0 to 9 */
			public Image[] NumbersUnit;

			public Image KmhIndicator;
		}

		[System.Serializable]
		public struct LedTimer
		{
			/** Minute / Second square dots */
			public Image MinuteSecondPoints;
			
			/** Hour / Minute square dots */
			public Image HourMinutePoints;
			
			/** Would store Tens of Minutes */
			[SerializeField]
			public Image NumbersTenMinute;
			
			/** Would store single unit of Minutes */
			public Image NumbersUnitMinute;
			
			/** Would store Tens of Hours */
			public Image NumbersTenHour;
			
			/** Numbers single unit of Hours */
			public Image NumbersUnitHour;
			
			/** Tens of Seconds */
			public Image NumbersTenSecond;
						
			/** Single Unit of Seconds */
			public Image NumbersUnitSecond;
		}

		[System.Serializable]
		public struct Needle
		{
			public Transform Pivot;
			public float Velocity;

			public int MinValue;
			public int MaxValue;

			public float MinValueRotation;
			public float MaxValueRotation;
		}


		[System.Serializable]
		public struct Percent
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Text[] NumbersHundred;
			
			public Text[] NumbersTen;
			
			public Text[] NumbersUnit;
		}
		
		[System.Serializable]
		public struct TonsCargo
		{
			/** Number destributed in array from the least to the most significant */
			[SerializeField]
			public Text[] NumbersUnitThousand;
			
			public Text[] NumbersHundred;
			
			public Text[] NumbersTen;
			
			public Text[] NumbersUnit;
		}

		[System.Serializable]
		public struct VehicleGroup
		{
			[SerializeField]
			public Image vehicleImage;
			public Image[] vehicleDoors;	
			public Image FrontWheel;
			public Image Ramp;				
		}		

		protected virtual void Awake()
		{
			RootPanel = gameObject.GetComponent<RectTransform>();
		}
	}
}
