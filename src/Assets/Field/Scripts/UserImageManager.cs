/*
 * Caches one sprite per user id, starting with a bundled placeholder and swapping in a downloaded
 * picture when it arrives. GetSprite creates the entry on first request through a lazily built
 * singleton. Id 0 gets its own fixed texture, and other ids start a coroutine that downloads the
 * URL, resizes it to 94x94 and replaces the entry's sprite. Callers receive the sprite that is
 * current at call time, so they must call again to see a finished download.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserImageManager : MonoBehaviour
{

    public class UserImageInfo {

        /// <summary>
        /// The texture is not owned here, so a later ClearImage leaves this shared resource texture
        /// alive.
        /// </summary>
        public UserImageInfo(Texture2D texture_) {
            SetSprite(texture_);
            isLoadingSprite = false;
        }

        public Sprite sprite { get; private set; }
        public bool isLoadingSprite { get; private set; }
        private Texture2D _texture;

        /// <summary>
        /// Destroys the sprite, and the texture only when SetSprite was asked to own it.
        /// </summary>
        public void ClearImage() {
            if(sprite != null) {
                Destroy(sprite);
                sprite = null;
            }
            if(_texture != null) {
                Destroy(_texture);
                _texture = null;
            }

            isLoadingSprite = false;
        }

        public void SetSprite(Texture2D texture_, bool own_texture = false) {
            if (texture_ == null) {
                return;
            }

            // A null texture returned above, keeping the old sprite; otherwise the old sprite and
            // any owned texture are released before replacement.
            this.ClearImage();
            this.sprite = Sprite.Create(texture_, new Rect(0f, 0f, texture_.width, texture_.height), new Vector2(0.5f, 0.5f), 1.0f);
            // Only downloaded textures are owned, because placeholder textures from Resources are
            // shared by many entries.
            if (own_texture) {
                _texture = texture_;
            }
        }

        public void SetLoadingSprite(bool is_loading_sprite) {
            isLoadingSprite = is_loading_sprite;
        }
    }

    Texture2D _defaultTexture = null;

    public ListEx<int, UserImageInfo> userImageInfoList = new ListEx<int,UserImageInfo>();

    // *************************************************************
    // インスタンスを取得
    // *************************************************************
    private static UserImageManager _instance;
    public static UserImageManager I
    {
        get {
            return GetInstance();
        }
    }

    /// <summary>
    /// OnDestroy resets this field, so the next access builds a fresh GameObject.
    /// </summary>
    private static UserImageManager GetInstance() {
        if (_instance == null)
        {
            _instance = new GameObject("UserImageManager").AddComponent<UserImageManager>();
        }
        return _instance;
    }

    void Start () {
    }

    void OnDestroy () {
        _instance = null;

        if(_defaultTexture != null) {
            Resources.UnloadAsset(_defaultTexture);
            _defaultTexture = null;
        }

        for(int i = 0; i < userImageInfoList.list.Count; ++i)  {
            userImageInfoList.list[i].ClearImage();
        }
        userImageInfoList.Clear();
    }
    
    void Update () 
    {
    }

    public Sprite GetSprite(int user_unique_id, string image_url) {
        if (_defaultTexture == null) {
            _defaultTexture = Resources.Load("Texture/img_photo_94", typeof(Texture2D)) as Texture2D;
        }

        UserImageInfo user_image_info;
        // An existing entry is returned as is, with no new download, even if the URL differs or an
        // earlier load failed.
        if (this.userImageInfoList.dic.ContainsKey(user_unique_id)) {
            user_image_info = this.userImageInfoList.dic[user_unique_id];

        } else {
            //GMは特別
            if(user_unique_id == 0) {
                // This path never downloads, so image_url is ignored for id 0.
                Texture2D texture = Resources.Load("Texture/img_photo_gm", typeof(Texture2D)) as Texture2D;

                user_image_info  = new UserImageInfo(texture);
                this.userImageInfoList.Add(user_unique_id, user_image_info);
            } else { 
                user_image_info  = new UserImageInfo(_defaultTexture);
                this.userImageInfoList.Add(user_unique_id, user_image_info);

                //通常のキャラの場合ここで
                LoadSprite(user_image_info, image_url);
            }
        }

        return user_image_info.sprite;
    }

    private void LoadSprite(UserImageInfo user_image_info, string image_url) {
        // An empty URL leaves the placeholder in place for good.
        if (image_url.Length == 0) {
            return;
        }

        // Stops a second coroutine from starting while one is still running for this entry.
        if (user_image_info.isLoadingSprite) {
            return;
        }

        user_image_info.SetLoadingSprite(true);

        StartCoroutine(SetSprite(user_image_info, image_url));
    }

    IEnumerator SetSprite(UserImageInfo user_image_info, string image_url)
    {
        WWW www = new WWW(image_url);
        yield return www;
        
        if( null != www ) {
            // On a download error the texture stays null and the entry keeps its placeholder.
            Texture2D texture = www.error == null ? www.texture : null;
            if(texture != null) {
                // The copy has no alpha channel and no mipmaps. The downloaded original is
                // destroyed once its resized pixels are copied.
                Texture2D texture2D = new Texture2D(94, 94, TextureFormat.RGB24, false, true);
                texture2D.SetPixels32(Util.ResizeTexture(texture, texture2D.width, texture2D.height));
                texture2D.Apply();
                Destroy(texture);

                user_image_info.SetSprite(texture2D, true);
            }

            www.Dispose();
        }
            
        // Cleared whether or not the download succeeded, so the loading flag never stays set.
        user_image_info.SetLoadingSprite(false);
    }
}
