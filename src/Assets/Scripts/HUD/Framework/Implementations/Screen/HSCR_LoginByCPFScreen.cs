/*
 * Login screen whose CpfOwner tells whether it is in student or instructor mode, starting as
 * student. It hides student info and draws the monitor background with the plain material.
 */
using UnityEngine;

#pragma warning disable 618

namespace TellaDor.HUD
{
    public class HSCR_LoginByCPFScreen : AbstractHScreen
    {
        public enum CPF_SCREEN_STATE
        {
            CPF_STUDENT,
            CPF_INSTRUCTOR,
        }

        public CPF_SCREEN_STATE CpfOwner { 
            get { 
                return _cpfOwner; 
            } 
            set {
                _cpfOwner = value; 
            }
        }

        CPF_SCREEN_STATE _cpfOwner = CPF_SCREEN_STATE.CPF_STUDENT;


        [System.Obsolete]
        public override bool MustShowStudentInfo()
        {
            return false;
        }

        public override bool MustShowMonitorBackground()
        {
            return true;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
