/*
 * Dropped reward that pays out after flying to a screen point. Start plays a drop sound and, for
 * items, picks a sprite index. Update waits a random delay and then calls Gain, which other code
 * may also call to start collection early. Once gained, the object lerps over 0.5 s from where it
 * was to targetPoint shifted by the camera, fading out over the last 40 percent. It then credits
 * GameManager and destroys itself. _actionTime serves both phases and is reset by Gain.
 */
using UnityEngine;

public class GainItemObject : MonoBehaviour {
    public GainItemType gainItemType;
    public SpriteRenderer spriteRenderer;

    [HideInInspector]
    public Transform targetPoint;
    [HideInInspector]
    public ItemType itemType;
    [HideInInspector]
    public int itemId;
    [HideInInspector]
    public int count;

    public bool isGain { get; private set; }

    private float _gainTime;
    private float _actionTime;
    private Vector3 _gainPos = Vector3.zero;

    void Start()
    {
        isGain = false;

        if (gainItemType == GainItemType.GOLD)
        {
            SoundManager.I.PlaySound("GoldDrop");
        }
        else if (gainItemType == GainItemType.DIAMOND)
        {
            SoundManager.I.PlaySound("DiamondDrop");
        }
        else if (gainItemType == GainItemType.ITEM)
        {
            // Sprite index 1 is a potion and 2 is a contract. Treasures and exp potions are offset
            // from their id base, for example treasure 840003 gives 104. Runes use 300 plus the
            // rune type.
            SingleSprite singleSprite = GetComponentInChildren<SingleSprite>();
            if (itemType == ItemType.POTION)
            {
                singleSprite.SetSprite(1);
                SoundManager.I.PlaySound("PotionDrop");
            }
            else if (itemType == ItemType.CONTRACT)
            {
                singleSprite.SetSprite(2);
            }
            else if (itemType == ItemType.TREASURE)
            {
                singleSprite.SetSprite(101 + (itemId - 840000));
            }
            else if (itemType == ItemType.EXP_POTION)
            {
                singleSprite.SetSprite(201 + (itemId - 820000));
            }
            else if (itemType == ItemType.RUNE)
            {
                RuneTable.RuneData runeData = Main.I.runeTable.dic[itemId];
                singleSprite.SetSprite(300 + (int)runeData.runeType);
            }
            else if (itemType == ItemType.RUNE_PIECE)
            {
                ItemTable.ItemData itemData = Main.I.itemTable.dic[itemId];
                // The rune type is the thousands part of itemValue. For example, 3042 / 1000f is
                // 3.042, which truncates to 3 and gives sprite 303.
                RuneType runeType = (RuneType)(int)(itemData.itemValue / 1000f);
                singleSprite.SetSprite(300 + (int)runeType);
            }
        }
        
        // The int overload of Random.Range excludes 160, so the wait is 1.20 to 1.59 s.
        _gainTime = Random.Range(120, 160) * 0.01f;
    }
    
    // Update is called once per frame
    void Update ()
    {
        if(GameManager.I.isPause)
        {
            return;
        }

        if (isGain)
        {
            Vector3 targetPos;
            // The target is recomputed every frame, so it follows the camera during the flight.
            targetPos.x = targetPoint.position.x + (Camera.main.transform.position.x - 640);
            targetPos.y = targetPoint.position.y + (Camera.main.transform.position.y - 360);
            targetPos.z = transform.position.z;

            _actionTime += Time.deltaTime;
            // With t = 0.8, the alpha lerp factor is (0.8 - 0.6) / 0.4 = 0.5.
            float t = _actionTime / 0.5f;
            if (t < 1)
            {
                transform.position = Vector3.Lerp(_gainPos, targetPos, t);
                if (t >= 0.6f)
                {
                    spriteRenderer.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), (t - 0.6f) / 0.4f);
                }
            }
            else
            {
                // The payout runs once, because Destroy follows in the same branch.
                if (gainItemType == GainItemType.GOLD)
                {
                    GameManager.I.gold.value += count;
                }
                else if(gainItemType == GainItemType.DIAMOND)
                {
                    GameManager.I.diamond.value += count;
                }
                else if (gainItemType == GainItemType.ITEM)
                {
                    if (itemType == ItemType.POTION)
                    {
                        // A potion always adds exactly 1, whatever count holds, and also raises
                        // gainPotion.
                        GameManager.I.potion.value += 1;
                        GameManager.I.gainPotion.value += 1;
                    }
                    else
                    {
                        GameManager.I.AddItem(itemType, itemId, count);
                    }
                }

                Destroy(gameObject);
            }
        }
        else
        {
            _actionTime += Time.deltaTime;
            if (_actionTime >= _gainTime)
            {
                Gain();
            }
        }
    }
    
    public void Gain()
    {
        isGain = true;
        // The current position becomes the lerp start, and the timer restarts so t runs from 0.
        // Resetting the color undoes any partial fade.
        _gainPos = transform.position;
        _actionTime = 0;
        spriteRenderer.color = Color.white;

        if(gainItemType == GainItemType.GOLD)
        {
            SoundManager.I.PlaySound("GoldLoot");
        }
        else if(gainItemType == GainItemType.DIAMOND)
        {
            SoundManager.I.PlaySound("DiamondLoot");
        }
        else if(gainItemType == GainItemType.ITEM)
        {
            if(itemType == ItemType.POTION)
            {
                SoundManager.I.PlaySound("PotionLoot");
            }
        }
    }
}
