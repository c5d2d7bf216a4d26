/*
 * Loads key=value text into dictionaries with string, int or float values, from file paths,
 * Resources text assets or TextAsset objects. Each public entry point only obtains a string or
 * reader and hands it to a private parser, which does the splitting, trimming and duplicate
 * handling. Failures are reported differently per entry point: some return false with a null
 * dictionary, some throw, and only the int file variant records a code and file name in the shared
 * static Error and FileWithError state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;

public class FileReader
{
    private static IExtendedLogger logger = LogManager.Instance.GetLogger();

    /// <summary>
    /// Codes stored in Error; the field starts at NO_ERROR and each catch block in
    /// ParseFileAsStringIntDictionary writes one of the others.
    /// </summary>
    public const int NO_ERROR = 0;
    public const int ERROR = 1;
    public const int FILE_NOT_FOUND_ERROR = 2;
    public const int CRYPTOGRAPHIC_ERROR = 3;
    public const int CRYPTOGRAPHIC_UNEXPECTED_OPERATION_ERROR = 4;


    public static int Error
    {
        get { return error; }
    }

    public static string FileWithError
    {
        get { return fileWithError; }
    }

    private static readonly string logTag = typeof (FileReader).ToString();
    /// <summary>
    /// Static, so the last recorded failure is shared by all callers and survives later successful
    /// calls, which do not reset it.
    /// </summary>
    private static int error = 0;
    private static string fileWithError = string.Empty;

    public static bool ParseFileAsStringIntDictionary(string fileName, out Dictionary<string, int> dictionary, bool encrypted=false, bool notifyError=true)
    {
        
        try
        {
            string fileContents = "";
            dictionary = ParseStringAsStringIntDictionary(fileContents);
        }
        catch (FileNotFoundException)
        {
            logger.LogError(logTag, "File not found: " + fileName);
            dictionary = null;
            // With notifyError false the failure is still logged and returned as false, but Error
            // and FileWithError keep their previous values.
            if (notifyError)
            {
                error = FILE_NOT_FOUND_ERROR;
                fileWithError = fileName;
            }
            return false;
        }
        catch (System.Security.Cryptography.CryptographicUnexpectedOperationException)
        {
            logger.LogError(logTag, "File not found: " + fileName);
            dictionary = null;
            if (notifyError)
            {
                error = CRYPTOGRAPHIC_UNEXPECTED_OPERATION_ERROR;
                fileWithError = fileName;
            }
            return false;
        }
        catch (System.Security.Cryptography.CryptographicException)
        {
            logger.LogError(logTag, "File not found: " + fileName);
            dictionary = null;
            if (notifyError)
            {
                error = CRYPTOGRAPHIC_ERROR;
                fileWithError = fileName;
            }
            return false;
        }
        catch (Exception)
        {
            logger.LogError(logTag, "File not found: " + fileName);
            dictionary = null;
            if (notifyError)
            {
                error = ERROR;
                fileWithError = fileName;
            }
            return false;
        }
        return true;
    }

    public static bool ParseTextAssetAsStringIntDictionary(string fileName, out Dictionary<string, int> dictionary)
    {
        // Resources.Load takes a path relative to a Resources folder, without extension; the as
        // cast gives null when the asset is missing or not a TextAsset, and the Unity bool
        // conversion then takes the else branch.
        TextAsset textAsset = Resources.Load(fileName) as TextAsset;
        if (textAsset)
        {
            string fileContents = textAsset.text;
            dictionary = ParseStringAsStringIntDictionary(fileContents);
        }
        else
        {
            logger.LogError(logTag, "File not found: " + fileName);
            dictionary = null;
            return false;
        }
        return true;
    }

    public static bool ParseFileAsStringStringDictionary(string fileName, out Dictionary<string, string> dictionary, bool encrypted=false, bool notifyError=true)
    {
        // Opening a missing or unreadable path throws from the StreamReader constructor; nothing
        // here catches it, so the method either returns true or throws, and Error is not updated.
        StreamReader readerStream = new StreamReader(fileName);
        dictionary = ParseStringAsStringStringDictionary(readerStream);
        
        readerStream.Close();
            
        return true;
    }

    public static bool ParseTextAssetAsStringStringDictionary(TextAsset file, out Dictionary<string, string> dictionary)
    {
        if (file != null)
        {
            StringReader fileContents = new StringReader(file.text);
            dictionary = ParseStringAsStringStringDictionary(fileContents);
            fileContents.Close();
        }
        else
        {
            dictionary = null;
            // A null asset throws instead of returning false, so callers must catch it or make
            // sure the asset is assigned.
            throw new SMKException(0, 1, "Localization TextAsset null");
        }

        return true;
    }

    private static Dictionary<string, int> ParseStringAsStringIntDictionary(string fileContents)
    {
        Dictionary<string, int> dictionary = new Dictionary<string, int>();
            
        // Removing carriage returns lets Windows line endings split cleanly on newline, and
        // removing NUL characters keeps them out of keys and values.
        fileContents = fileContents.Replace("\r", "");
        fileContents = fileContents.Replace("\0", "");
        string[] lines = fileContents.Split('\n');
        foreach (string line in lines)
        {
            if (!line.StartsWith("#"))
            {
                string[] parts = line.Split('=');
                // Only lines with exactly one '=' count, so "a=b=c" and blank lines are skipped.
                // Example: " speed = 12 " becomes key "speed" with 12, while "speed=fast" is
                // stored as 0. Only spaces are trimmed, and the first value for a key wins.
                if (parts.Length == 2)
                {
                    parts[0] = parts[0].TrimEnd(' ').TrimStart(' ');
                    parts[1] = parts[1].TrimEnd(' ').TrimStart(' ');
                    if (!dictionary.ContainsKey(parts[0]))
                    {
                        int value;
                        if (Int32.TryParse(parts[1], out value))
                        {
                            dictionary.Add(parts[0], value);
                        }
                        else
                            dictionary.Add(parts[0], 0);
                    }
                }
            }
        }

        return dictionary;
    }

    private static Dictionary<string, string> ParseStringAsStringStringDictionary(TextReader fileContents)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();

        logger.Log(logTag, "ParseStringAsStringStringDictionary");

        string line;
        while ( ( line = fileContents.ReadLine() ) != null )
        {
            // The comment check runs on the untrimmed line, so " #x" is data. Example: "title =
            // Hello = World" gives key "title" and value "Hello"; "flag" with no '=' gives value
            // "". Trim removes all whitespace, and the first occurrence of a key wins.
            if (!line.StartsWith("#") && !String.IsNullOrEmpty(line))
            {
                String key = null;
                String value = "";
                string[] parts = line.Split('=');

                key = parts[0].Trim();

                if (parts.Length > 1)
                    value = parts[1].Trim();

                if (dictionary.ContainsKey(key))
                {
                }
                else
                {
                    dictionary.Add(key, value);
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Unlike the int variant, only FileNotFoundException is caught, and the static error state is
    /// left unchanged.
    /// </summary>
    public static bool ParseFileAsStringFloatDictionary(string fileName, out Dictionary<string, float> dictionary, bool encrypted=false)
    {
        try
        {
            string fileContents = "";
            dictionary = ParseStringAsStringFloatDictionary(fileContents);
        }
        catch (FileNotFoundException)
        {
            logger.LogError(logTag, "File not found: " + fileName);
            dictionary = null;
            return false;
        }
        return true;
    }

    private static Dictionary<string, float> ParseStringAsStringFloatDictionary(string fileContents)
    {
        Dictionary<string, float> dictionary = new Dictionary<string, float>();

        fileContents = fileContents.Replace("\r", "");
        fileContents = fileContents.Replace("\0", "");
        string[] lines = fileContents.Split('\n');
        foreach (string line in lines)
        {
            if (!line.StartsWith("#"))
            {
                string[] parts = line.Split('=');
                if (parts.Length == 2)
                {
                    parts[0] = parts[0].TrimEnd(' ').TrimStart(' ');
                    parts[1] = parts[1].TrimEnd(' ').TrimStart(' ');
                    float value;
                    // The duplicate check comes before parsing, so the first value for a key is
                    // kept. Single.TryParse without a format provider follows the current culture,
                    // so whether "1.5" parses depends on the decimal separator; on failure the key
                    // maps to 0.
                    if (dictionary.ContainsKey(parts[0]))
                        continue;
                    if (Single.TryParse(parts[1], out value))
                        dictionary.Add(parts[0], value);
                    else
                        dictionary.Add(parts[0], (float) 0.0);
                }
            }
        }
        return dictionary;
    }
}
