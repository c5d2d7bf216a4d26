/*
 * A student profile that XmlSerializer maps to upper-case STUDENT_* elements. Gender and age are
 * stored as string codes, and typed properties convert them on each read and write. Fingerprint
 * data, CPF and the loaded photo texture are marked XmlIgnore, so they are never written to or
 * read from the XML. Some getters normalize empty data by writing back into the backing field, so
 * simply reading them can change the object.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor
{	
	public class BaseStudent : IStudent, IFingerPrintInfo
	{

		[XmlIgnore]
		private Texture2D _PhotoTexture;
		[XmlIgnore]
		public Texture2D PhotoTexture{ get { return _PhotoTexture;} set { _PhotoTexture = value; } }

		[XmlElement("STUDENT_PICTURE")]
        public string Photo { get; set; }

		[XmlIgnore]
		private string _Name;

		[XmlElement("STUDENT_NAME")]
        public string Name
		{
			get
			{
				// An empty or null name is replaced by "-" and stored. Reading Name therefore
				// changes the field, and XML serialization writes "-" instead of an empty element.
				if(string.IsNullOrEmpty(_Name))
					_Name = "-";
				return _Name;
			}
			set{
				_Name = value;
			}
		}

		[XmlIgnore]
		public GenderEnum Gender
		{
			get
			{
				// Only "1" reads as FEMALE; "0", null and any other code read as MALE. The setter
				// writes "0" for MALE and "1" for every other enum value.
				switch (this.GenderCode) 
				{
				case "0":
						return GenderEnum.MALE;
				case "1":
						return GenderEnum.FEMALE;
				default:
						return GenderEnum.MALE;
				}
			}		
			set{
				this.GenderCode = value == GenderEnum.MALE ? "0" : "1";
			}
		}

		[XmlElement("STUDENT_GENDER")]
        public string GenderCode { get; set; }

		[XmlIgnore]
		public int Age
		{
			get
			{
				// An empty code is stored as "0" before parsing. A non-numeric code such as "abc"
				// makes int.Parse throw FormatException.
				if(string.IsNullOrEmpty(this.AgeCode))
					this.AgeCode = "0";
				return int.Parse(this.AgeCode);
			}
			set{
				this.AgeCode = value.ToString();
			}
		}

		[XmlElement("STUDENT_AGE")]
        public string AgeCode { get; set; }

		[XmlElement("STUDENT_POSTAL_CODE")]
        public string ZIP { get; set; }

		[XmlIgnore]
		public string FingerprintTextFIR { get; set; }

		[XmlIgnore]
		public string FingerprintBase64JPG { get; set; }

		[XmlIgnore]
		public string FingerprintBase64WSQ { get; set; }

		[XmlIgnore]
		public string CPF {get; set;}

		[XmlElement("STUDENT_ID")]
		public string ID{ get; set; }	

		public BaseStudent()
		{
		}

		public virtual void Reset()
		{
			this.FingerprintTextFIR = string.Empty;
			this.FingerprintBase64WSQ = string.Empty;
			this.FingerprintBase64JPG = string.Empty;
			this.ID = string.Empty;	
			this.Name = string.Empty;
			// This stores AgeCode "0". Name set to empty on the line above still reads back as
			// "-".
			this.Age = 0;
            this.Gender = GenderEnum.MALE;			
			this.ZIP = string.Empty;
			this.Photo = string.Empty;
			this.CPF = string.Empty;

			// Texture2D is a Unity object, so it is released with Object.Destroy instead of being
			// left to the garbage collector. The reference is cleared afterwards in every case.
			if(this.PhotoTexture != null)
			{
				UnityEngine.Object.Destroy(this.PhotoTexture);
			}
			this.PhotoTexture = null;
		}

		#region Custom Methods		

		/// <summary>
		/// Copies only the profile fields; fingerprint data, CPF and PhotoTexture on the
		/// destination are left unchanged. Values pass through the typed properties: a BaseStudent
		/// origin with GenderCode "7" reads as MALE, so the destination gets "0".
		/// </summary>
		public static void CloneStudent(IStudent studentDestiny, IStudent studentOrigin)
		{
			studentDestiny.ID = studentOrigin.ID;
			studentDestiny.Name = studentOrigin.Name;
			studentDestiny.Age = studentOrigin.Age;
			studentDestiny.Gender = studentOrigin.Gender;							
			studentDestiny.ZIP = studentOrigin.ZIP;										
			studentDestiny.Photo = studentOrigin.Photo;										
		}

		#endregion

		#region Overriden Methods

		public override string ToString ()
		{
			// The Name and Age getters called here can normalize stored values, and Age throws if
			// AgeCode is not numeric.
			return string.Format ("[StudentProfile: Photo={0}, Name={1}, Gender={2}, Age={3}, ZIP={4}, FingerprintTextFIR={5}, FingerprintBase64JPG={6}, FingerprintBase64WSQ={7}, ID={8}, CPF={9}]", 
				string.IsNullOrEmpty(this.Photo) ? "No Foto" : "Truncated PNG", // Photo  is too long to be represented as a string, so we show just if exists or not on logs
				Name, Gender, Age, ZIP, FingerprintTextFIR, FingerprintBase64JPG, FingerprintBase64WSQ, ID,CPF);
		}

		#endregion
	}
}
