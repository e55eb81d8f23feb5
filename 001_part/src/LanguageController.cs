using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 


/// <summary>
/// Single shared instance that survives scene loads. The table's header row lists the language
/// codes after the key column.
/// </summary>
public class LanguageController : MonoBehaviour
{
    public static LanguageController instance;
    public string[] languagesSupported;
    public string currentLanguage = "UK";
    public TextAsset translationFile;
    private Dictionary<string, string> translation_list = new Dictionary<string, string>();
    private string[] lines;

    void Awake()
    {
        // Only the first instance is kept; later copies destroy their own object.
        if (instance == null)
        {
            
            instance = this;
            DontDestroyOnLoad(gameObject);

            if (PlayerPrefs.HasKey("LANGUAGE"))   //verifica si existe algo en la llave LANGUAGE 
            {
                if (PlayerPrefs.GetString("LANGUAGE") == string.Empty) // consulta el lenguaje actual; si esta vacio
                {
                    SetLanguage(currentLanguage);   //establece el lenguaje por defecto
                }
                else
                {
                    SetLanguage(PlayerPrefs.GetString("LANGUAGE")); //Sino establece el lenguaje almacenado en PlayerPrefs
                }
                
            }
            else
            {
                SetLanguage(currentLanguage); // Si no existe establece el lenguaje por defecto
            }

        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetLanguage(string language)
    {
        currentLanguage=language;
        PlayerPrefs.SetString("LANGUAGE",language);   // almacena en PlayerPrefs el nuevo lenguaje seleccionado
        Fill_Translation();


        Debug.Log("Relleno  "+language);
       
       
        // Reaches only this object and its children, and having no receiver is not an error.
        gameObject.BroadcastMessage("Updatetext", SendMessageOptions.DontRequireReceiver);
        Debug.Log("Mande msg " + language);
    }


    public void Fill_Translation()
    {
        int i = 0;

        try
        {
            translation_list.Clear();
            // Both line endings are accepted and blank lines are dropped, so row numbers count
            // only non-empty lines.
            lines = translationFile.text.Split(new[] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] words = lines[0].Split(';');
            int index = 1;
            
            // A header "KEY;UK;ES" gives {"UK","ES"}, leaving out the key column.
            languagesSupported=new string[words.Length - 1];

            for (int col = 1; col < words.Length; col++)
            {
                
                languagesSupported[col-1] = words[col]; //lista de idiomas disponibles
            }
            
            // The column whose trimmed code equals the current language supplies the texts, so
            // "ES" gives 2; a code missing from the header leaves the first language's column.
            for (i = 0; i < words.Length; i++)
            {
                if (words[i].Trim() == currentLanguage)                      //Busca en la fila superior el codigo del lenguaje que se procesara
                    index = i;
            }

            for (i = 1; i < lines.Length; i++)
            {
                var rowWords = lines[i].Split(';');
                if (rowWords != null && rowWords.Length > index && rowWords[0] != string.Empty)
                    translation_list.Add(rowWords[0].Trim(), rowWords[index]); // obtiene el listado con las traducciones
                else
                    translation_list[rowWords[0].Trim()] = " ";
            }
        }
        catch (Exception ex)
        {
            // In the row loop, i holds the row that failed, so i + 1 is its number among non-empty
            // lines.
            string failedLine = (lines != null && i < lines.Length) ? lines[i] : string.Empty;
            Debug.LogError(string.Format("Fill_Translation() Exception. Line={0}\n{1}", i + 1, ex.Message + " " + failedLine));
        }
    }


    public string Get_Translation(string tag, params string[] list) // metodo que toma el texto de la tabla de traduccion
    {
                                                                     // recibe como parametro el tag de la traduccion
        tag = tag.Trim();
        string ret_value;
        // An unknown tag comes back as the trimmed tag itself.
        if (translation_list.TryGetValue(tag, out ret_value))
        {
            // Format runs only when arguments are given, so braces in a text without arguments
            // show as written.
            if (list.Length > 0)
            {
                ret_value = string.Format(ret_value, list);
            }
            return ret_value;
        }

        return tag;
    }

}
