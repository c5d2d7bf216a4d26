/*
 * Merges named dictionaries of localized texts into one lookup with lowercase keys, and resolves
 * texts that point at other keys. Every add or remove edits the raw per-dictionary store and the
 * ordered name list. RecalculateCurrentLanguageTexts then rebuilds three derived maps: resolved
 * texts, the key each text finally came from, and the dictionary that key lives in. Dictionaries
 * merge in the order their names were first added, so a later dictionary overrides an earlier one
 * on the same key. Get reads a resolved text and fills its {variable} placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Clase que maneja el acceso a los textos localizables del juego.
public class LocalizationHandler
{
    // Métodos públicos

    // Añade un diccionario de idioma
    public void AddLanguageTexts(Dictionary<string, Dictionary<string, string>> languageTextsOfDictionaries)
    {
        foreach (var dictionaryName in languageTextsOfDictionaries.Keys)
        {
            // The NoRecalculate variant is used inside the loop so the merged maps are rebuilt
            // only once, after every dictionary is stored.
            AddLanguageTextsNoRecalculate(dictionaryName, languageTextsOfDictionaries[dictionaryName]);
        }

        RecalculateCurrentLanguageTexts();
    }

    public void AddLanguageTexts(string topic, Dictionary<string, string> languageTexts)
    {
        AddLanguageTextsNoRecalculate(topic, languageTexts);

        RecalculateCurrentLanguageTexts();
    }
    
    public void RemoveAllLanguageTexts()
    {
        // The names are copied because removing a name edits dictionaryNames, and changing a List
        // while a foreach walks it throws.
        RemoveLanguageTexts(new List<string>(dictionaryNames));
    }

    public void RemoveLanguageTexts(List<string> dictionaryNames)
    {
        foreach (var dictionaryName in dictionaryNames)
        {
            RemoveLanguageTextsNoRecalculate(dictionaryName);
        }

        RecalculateCurrentLanguageTexts();
    }

    public void RemoveLanguageTexts(string dictionaryName)
    {
        RemoveLanguageTextsNoRecalculate(dictionaryName);

        RecalculateCurrentLanguageTexts();
    }

    public string Get(string key, Dictionary<string, string> variables = null)
    {
        // Obtenemos el texto asociado a la clave
        string text = string.Empty;
        // Keys are stored lowercased, so lookups ignore case; an empty or unknown key yields an
        // empty string.
        string lowerKey = key.ToLower();
        if (!string.IsNullOrEmpty(lowerKey)
         && m_CurrentLanguageTexts.ContainsKey(lowerKey))
        {
            text = m_CurrentLanguageTexts[lowerKey];
        }

        // Rellenamos las variables del texto
        if (!string.IsNullOrEmpty(text) && variables != null)
        {
            foreach(var variableName in variables.Keys)
            {
                // Placeholders match regardless of case, and only the first occurrence of each
                // variable is replaced; finalIndexOfVariable points at the closing brace.
                int indexOfVariable = text.ToLower().IndexOf("{"+variableName.ToLower()+"}");
                // Example: in "Hi {name}!" with name = "Ann", the brace opens at 3 and closes at 3
                // + 4 + 1 = 8, so the result is "Hi " + "Ann" + the text from index 9, giving "Hi
                // Ann!".
                int finalIndexOfVariable = indexOfVariable + variableName.Length + 1;
                if (indexOfVariable >= 0
                 && finalIndexOfVariable < text.Length)
                {
                    string result = string.Empty;
                    if (indexOfVariable > 0)
                    {
                        result = text.Substring(0, indexOfVariable);
                    }
                    result += variables[variableName];
                    // When the closing brace is the last character, nothing follows it, so no tail
                    // is appended.
                    if (finalIndexOfVariable < text.Length - 1)
                    {
                        result += text.Substring(finalIndexOfVariable + 1);
                    }
                    text = result;
                }
            }
        }

        // Devolvemos el texto para la clave usando las variables en su caso
        return text;
    }

    public Dictionary<string, string> GetLanguageTexts()
    {
        // Returns the live internal map; recalculation clears and refills this same instance, so a
        // caller holding it sees later changes.
        return m_CurrentLanguageTexts;
    }
    public Dictionary<string, string> GetReferencedKeys()
    {
        return m_CurrentReferencedKeys;
    }

    public Dictionary<string, string> GetDictionaryOfKeys()
    {
        return m_CurrentDictionaryOfKeys;
    }

    public string GetReferencedKey(string key)
    {
        // Without an entry, the key comes back exactly as given, not lowercased.
        var returnValue = key;
        var lowerKey = key.ToLower();
        if (m_CurrentReferencedKeys.ContainsKey(lowerKey))
        {
            returnValue = m_CurrentReferencedKeys[lowerKey];
        }
        return returnValue;
    }
    
    public string GetDictionaryOfKey(string key)
    {
        var returnValue = string.Empty;
        var lowerKey = key.ToLower();
        if (m_CurrentDictionaryOfKeys.ContainsKey(lowerKey))
        {
            returnValue = m_CurrentDictionaryOfKeys[lowerKey];
        }
        return returnValue;
    }
    
    // Métodos privados
    void RemoveLanguageTextsNoRecalculate(string dictionaryName)
    {
        //Eliminamos los textos asociados a su nombre
        if (m_LanguageTextsOfDictionaries.ContainsKey(dictionaryName))
        {
            m_LanguageTextsOfDictionaries.Remove(dictionaryName);
        }

        //Eliminamos el nombre del diccionario de la lista de diccionarios
        dictionaryNames.Remove(dictionaryName);
    }
    
    /// <summary>
    /// A null text dictionary is ignored and leaves any dictionary already stored under that name
    /// in place.
    /// </summary>
    void AddLanguageTextsNoRecalculate(string dictionaryName,
        Dictionary<string,string> languageTexts)
    {
        // Si tenemos algo que añadir
        if (languageTexts != null)
        {
            //Añadimos el diccionario con su nombre
            m_LanguageTextsOfDictionaries[dictionaryName] = languageTexts;
            //Añadimos el nombre a la lista de nombres de diccionarios
            if (!dictionaryNames.Contains(dictionaryName))
            {
                // Replacing an existing dictionary keeps its original position in the merge order.
                dictionaryNames.Add(dictionaryName);
            }
        }
    }

    void RecalculateCurrentLanguageTexts()
    {
        m_CurrentLanguageTexts.Clear();
        m_CurrentReferencedKeys.Clear();
        m_CurrentDictionaryOfKeys.Clear();
        var allKeyValues = new Dictionary<string, string>();
        foreach(var dictionaryName in dictionaryNames)
        {
            if (m_LanguageTextsOfDictionaries.ContainsKey(dictionaryName))
            {
                Dictionary<string, string> textsOfDictionary = m_LanguageTextsOfDictionaries[dictionaryName];
                foreach(var keyValuePair in textsOfDictionary)
                {
                    string lowerKey = keyValuePair.Key.ToLower();
                    // Keys that differ only in case collapse into one, and the last one seen wins,
                    // including across dictionaries.
                    allKeyValues[lowerKey] = textsOfDictionary[keyValuePair.Key];
                    m_CurrentDictionaryOfKeys[lowerKey] = dictionaryName;
                }
            }
        }

        foreach(var keyValuePair in allKeyValues)
        {
            var initialValue = allKeyValues[keyValuePair.Key];
            string referencedKey, referencedValue;
            ResolveReferences(allKeyValues, keyValuePair.Key, initialValue,
                out referencedKey, out referencedValue);
            m_CurrentLanguageTexts[keyValuePair.Key] = referencedValue;
            // referencedKey starts as the key itself, so every non-empty key gets an entry here,
            // mapping to itself when its text is no reference. The dictionary entry is then
            // redirected to the dictionary that holds the final text.
            if (!string.IsNullOrEmpty(referencedKey)) {
                m_CurrentReferencedKeys[keyValuePair.Key] = referencedKey;
                m_CurrentDictionaryOfKeys[keyValuePair.Key] = m_CurrentDictionaryOfKeys[referencedKey];
            }
        }
    }
    
    /// <summary>
    /// A value of the form "{other}" refers to the text of key other. The chain is followed until a
    /// value is not a reference, names an unknown key or revisits a key. Example: a = "{b}", b =
    /// "Hi" gives key b and value "Hi"; a = "{b}", b = "{a}" stops at b with value "{a}".
    /// </summary>
    static void ResolveReferences(Dictionary<string, string> dictionary,
                                    string key, string value, 
                                    out string referencedKey, out string referencedValue)
    {
        referencedKey = key;
        referencedValue = value;
        // The starting key counts as visited, so a self-reference stops at once.
        var visitedKeys = new HashSet<string> { key };

        // The value must be longer than two characters, so "{}" stays literal text.
        while(!string.IsNullOrEmpty(referencedValue) && referencedValue.Length > 2 
                && referencedValue.Substring(0, 1) == "{" && referencedValue.Substring(referencedValue.Length - 1, 1) == "}")
        {
            // detect reference and update it
            string reference = referencedValue.Substring(1, referencedValue.Length-2).ToLower();
            if (dictionary.ContainsKey(reference) && visitedKeys.Add(reference)) {
                referencedKey = reference;
                referencedValue = dictionary[referencedKey];
            }
            else {
                // reference not detected or already visited. stop bypassing
                break;
            }
        }
    }


    // Atributos privados
    List<string> dictionaryNames = new List<string>();
    /// <summary>
    /// Raw texts per dictionary name, kept as supplied with keys not lowercased; the three maps
    /// below are rebuilt from it.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> m_LanguageTextsOfDictionaries = new Dictionary<string, Dictionary<string, string>>();
    Dictionary<string, string> m_CurrentLanguageTexts = new Dictionary<string, string>();
    Dictionary<string, string> m_CurrentReferencedKeys = new Dictionary<string, string>();
    Dictionary<string, string> m_CurrentDictionaryOfKeys = new Dictionary<string, string>();
}
