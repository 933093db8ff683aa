/*
 * Sets the sibling Text from the string table by id and scales its font size by the entry's
 * factor. Start picks an id from stringIdArray only if no successful SetString has run before it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]

public class UIStringTableText : MonoBehaviour
{
    public int stringId;
    public int[] stringIdArray;
    public bool random;
    /// <summary>
    /// Set by a successful SetString, so Start does not overwrite text that was already assigned.
    /// </summary>
    private bool _initString;
    public Text stringText {get; private set;}
    public int fontSize {get; private set;}

    private void Awake()
    {
        Init();
    }

	private void Start()
    {
        if (_initString == false)
        {
            SetStringArray();
        }
    }
	
	private void Update()
    {
    }

    public void SetString()
    {
        // An unknown id leaves the text unchanged and _initString false.
        if (Main.I.stringTable.dic.ContainsKey(stringId))
        {
            Init();

            stringText.text = Main.I.stringTable.dic[stringId].text;
            // Scales from the size captured in the first Init, so repeated calls don't compound: a
            // base of 20 with factor 1.2 stays 24.
            stringText.fontSize = (int)(fontSize * Main.I.stringTable.dic[stringId].fontSize);

            _initString = true;
        }
    }

    public void SetString(int string_id)
    {
        stringId = string_id;

        SetString();
    }

    public void SetStringArray()
    {
        // An empty array keeps whatever stringId is already set.
        if (stringIdArray.Length > 0)
        {
            int index;
            if (random)
            {
                // The integer overload excludes the upper bound, so every entry can be picked.
                index = Random.Range(0, stringIdArray.Length);
            }
            else
            {
                index = Util.GetNumber() % stringIdArray.Length;
            }
            
            stringId = stringIdArray[index];
        }
        SetString();
    }

    public void Init()
    {
        if (stringText == null)
        {
            stringText = gameObject.GetComponent<Text>();
            fontSize = stringText.fontSize;
        }
    }
}
