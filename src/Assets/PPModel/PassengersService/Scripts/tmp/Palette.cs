/*
 * Holds shared colours built either from 0–255 integer channels or from six-digit hex strings. It
 * also holds a Place array of three colours with alpha 0.1.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public static class Palette
    {
        public static Color DarkSlateGray = Create(47, 72, 88);
        public static Color TealBlue = Create(51, 101, 138);
        public static Color DrakSkyBlue = Create(134, 187,216);
        public static Color Saffron = Create(246, 174, 45);
        public static Color GiantsOrange = Create(242, 100, 25);
        public static Color Amazonite = Create(0, 185, 174);
        public static Color TyrianPurple = Create(95, 15, 64);
        public static Color Ube = Create(119, 121, 206);
        public static Color Aquamarine = Create(115, 251, 211);
        public static Color Tulip = Create(254, 147, 140);
        public static Color OldSilver = Create(130, 132, 137);
        public static Color DarkCerulean = Create(27, 64, 121);
        public static Color KellyGreen = Create("3fb509");
        public static Color Dandelion = Create("f2ee2e");
        public static Color RedPigment = Create("f21a13");
        /// <summary>
        /// Static initializers run in declaration order, so these copy OldSilver and Ube after
        /// those are set. Because Color is a struct, later reassignments of the source fields are
        /// not reflected.
        /// </summary>
        public static Color Connection = OldSilver;
        public static Color Node = Ube;
        
        public static Color[] Place = { Create(KellyGreen, 0.1f), Create(Dandelion, 0.1f), Create(RedPigment, 0.1f)};

        public static Color Create(Color c, float alpha)
        {
            return new Color(c.r, c.g, c.b, alpha);
        }

        public static Color Create(int r, int g, int b)
        {
            // Scales 0–255 channels to the 0–1 range with alpha 1; for example, 255 gives 1.0 and
            // 0 gives 0.
            return new Color(r/255f, g/255f, b/255f);
        }
        
        public static Color Create(string hexadecimal)
        {
            // Parses the first six characters as three hex pairs, with no "#" allowed; for
            // example, "ff8000" gives 255, 128 and 0.
            int r = System.Convert.ToInt32(hexadecimal.Substring(0, 2), 16);
            int g = System.Convert.ToInt32(hexadecimal.Substring(2, 2), 16);
            int b = System.Convert.ToInt32(hexadecimal.Substring(4, 2), 16);
            return Create(r,g,b);
        }
    }
}
