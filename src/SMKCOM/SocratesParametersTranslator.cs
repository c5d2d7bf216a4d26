/// <summary>
/// Converts scenario settings in both directions between numeric strings on one side and simulator
/// keywords on the other. The ToSim methods parse an integer and map it, and they return
/// non-numeric input unchanged. The ToSocrates methods match keywords. Round trips are not always
/// exact: hour 15 becomes DAY and then 10, and weather 1 becomes RAINY and then 3.
/// </summary>
public static class SocratesParametersTranslator
{
    public static string TranslateScenarioToSim(string val)
    {
        string sim_val = val;
        int socrates_val;
        // A string that is not an integer, such as "Testland" or null, is returned as given.
        if (int.TryParse(val, out socrates_val))
        {
            switch (socrates_val)
            {
                case 0:
                    sim_val = "MountainPass";
                    break;
                case 2:
                    sim_val = "Testland";
                    break;
                case 5:
                    sim_val = "Mineland";
                    break;
                // Any other integer, for example 3, falls back to Testland.
                default:
                    sim_val = "Testland";
                    break;
            }
        }
        return sim_val;
    }

    public static string TranslateDayTimeToSim(string val)
    {
		string sim_val = val;
        int socrates_val;
        if (int.TryParse(val, out socrates_val))
        {
            switch (socrates_val)
            {
                // Hours 8 through 18 are DAY, 7 is DAWN and 19 is DUSK. Every other integer,
                // including negatives and values above 23, is NIGHT.
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                    sim_val = "DAY";
                    break;
                case 19:
                    sim_val = "DUSK";
                    break;
                case 7:
                    sim_val = "DAWN";
                    break;
                default:
                    sim_val = "NIGHT";
                    break;
            }
        }
        return sim_val;
    }

    public static string TranslateWeatherTypeToSim(string val)
    {
        string sim_val = val;
        int socrates_val;
        if (int.TryParse(val, out socrates_val))
        {
            // 0 is SUNNY and every other integer is RAINY.
            sim_val = socrates_val == 0 ? "SUNNY" : "RAINY";
        }
        return sim_val;
    }

    public static string TranslateVehicleToSim(string val)
    {
        string sim_val = val;
        int socrates_val;
        if (int.TryParse(val, out socrates_val))
        {
            // Every integer maps to the same vehicle.
            sim_val = "MERCEDES_ACTROS_TRAILER";
        }
        return sim_val;
    }

    public static string TranslateTransmissionTypeToSim(string val)
    {
        string sim_val = val;
        int socrates_val;
        if (int.TryParse(val, out socrates_val))
        {
            // Only 2 is AUTOMATIC; 0 and every other integer are MANUAL.
            sim_val = socrates_val == 2 ? "AUTOMATIC" : "MANUAL";
        }
        return sim_val;
    }

    public static string TranslatePayLoadSizeToSim(string val)
    {
        string sim_val = val;
        int socrates_val;
        if (int.TryParse(val, out socrates_val))
        {
            // The input is in hundredths, so 1250 becomes "12.50". It always uses a dot, whatever
            // the machine's culture.
            sim_val = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.00}", socrates_val / 100f);
        }
	return sim_val;
    }

    public static string TranslatePayLoadDistributionToSim(string val)
    {
        string sim_val = val;
        int socrates_val;
        if (int.TryParse(val, out socrates_val))
        {
            // Integers outside 0–2 have no case, so the original string comes back; "7" stays "7".
            switch (socrates_val)
            {
                case 0:
                    sim_val = "MIDDLE";
                    break;
                case 1:
                    sim_val = "FRONT";
                    break;
                case 2:
                    sim_val = "BACK";
                    break;
            }
        }
        return sim_val;
    }

    public static string TranslateScenarioToSocrates(string val)
    {
        string socrates_val = val;
        switch (val)
        {
            case "MountainPass":
                socrates_val = "0";
                break;
            case "Testland":
                socrates_val = "2";
                break;
            case "Mineland":
                socrates_val = "5";
                break;
            // Unknown names and null become "2", the same code as Testland.
            default:
                socrates_val = "2";
                break;
        }
        return socrates_val;
    }

    public static string TranslateDayTimeToSocrates(string val)
    {
        string socrates_val = val;
        switch (socrates_val)
        {
            case "DAY":
                socrates_val = "10";
                break;
            case "DUSK":
                socrates_val = "19";
                break;
            case "DAWN":
                socrates_val = "7";
                break;
            // NIGHT and any unrecognised string become 22. DAY always becomes 10, so the exact
            // hour is lost.
            default:
                socrates_val = "22";
                break;
        }
        return socrates_val;
    }

    public static string TranslateTransmissionTypeToSocrates(string val)
    {
        string socrates_val = val;
        // Anything other than exactly "MANUAL", including null, gives "2".
        socrates_val = socrates_val == "MANUAL" ? "0" : "2";
        return socrates_val;
    }

    public static string TranslateVehicleToSocrates(string val)
    {
        string socrates_val = val;
        // Both branches give "4", so every input maps to the same code.
        switch (socrates_val)
        {
            case "MERCEDES_ACTROS_TRAILER":
                socrates_val = "4";
                break;
            default:
                socrates_val = "4";
                break;
        }
        return socrates_val;
    }

    public static string TranslateWeatherTypeToSocrates(string val)
    {
        string socrates_val = val;
        // Every non-SUNNY value gives "3", and TranslateWeatherTypeToSim maps any nonzero value
        // back to RAINY.
        socrates_val = socrates_val == "SUNNY" ? "0" : "3";
        return socrates_val;
    }

    public static string TranslatePayLoadDistributionToSocrates(string val)
    {
        string socrates_val = val;
        // Unknown strings are returned unchanged.
        switch (val)
        {
            case "MIDDLE":
                socrates_val = "0";
                break;
            case "FRONT":
                socrates_val = "1";
                break;
            case "BACK":
                socrates_val = "2";
                break;
        }
        return socrates_val;
    }

    public static string TranslatePayLoadSizeToSocrates(string val)
    {
        string socrates_val = val;
        float sim_val;
        // Parses with the invariant culture, so "12.50" is accepted. "12,5" is not, because
        // NumberStyles.Float does not allow thousands separators, and it is returned unchanged.
        if (float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sim_val))
        {
            // Reverses TranslatePayLoadSizeToSim by multiplying by 100 and rounding to the nearest
            // integer: "12.50" becomes "1250".
            socrates_val = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", (int)System.Math.Round(sim_val * 100));
        }
        return socrates_val;
    }
}
