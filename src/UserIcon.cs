/*
 * Shows the current user's photo, asking the image manager for it every frame.
 */
using UnityEngine;

public class UserIcon : MonoBehaviour
{
    public SpriteRenderer photo;

    void Start()
    {
    }

    void Update()
    {
        photo.sprite = UserImageManager.I.GetSprite(Main.I.userInfo.userUniqueId, Main.I.userInfo.photoUrl);
    }
}
