/*
 * Parses one ad record and supplies its icon lazily. The icon is loaded from persistent storage if
 * the file exists; otherwise it is requested once through csCrossShock. SetTexture stores the icon
 * and clears the loading flag.
 */
using UnityEngine;
using System.IO;

public class adItem
{
	
	public string Name;
	public string AppKey;
	public string IconName;
	public string Introduce;
	public string a_Detail;
	public int a_Reward;

	private Texture2D _Texture;
    public bool isTextureLoading { get; private set; }

	public adItem(string data)
	{
		// Expects at least five fields, in the order name, app key, icon name, introduction,
		// reward. Fewer fields throw, as does a non-numeric reward.
		string[] itemData = data.Split('&');
		Name = itemData[0];
		AppKey = itemData[1];
		IconName = itemData[2];
		Introduce = itemData[3];
		a_Reward = int.Parse(itemData[4]);
        this.isTextureLoading = false;
	}	

	public Texture2D Texture
	{
		get{ return GetTexture();}
	}

	private Texture2D GetTexture()
	{
        if(_Texture == null){
			string filePath = Application.persistentDataPath + '/' + this.IconName;
			if(File.Exists(filePath) == false)
			{
				if(this.isTextureLoading == false)
				{
					csCrossShock.I.RevEventImage(AppKey, IconName);
					// Keeps repeated Texture reads from sending duplicate requests until
					// SetTexture runs. Until then the getter returns null.
					this.isTextureLoading = true;
				}
			}
			else
			{
				SetTexture(csCrossShock.LoadTextureFile(filePath));
			}
        }

		return _Texture;
	}

	public void SetTexture(Texture2D texture_2d)
	{
		_Texture = texture_2d;
        this.isTextureLoading = false;
	}
}
