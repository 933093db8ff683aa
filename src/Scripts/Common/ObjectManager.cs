using UnityEngine;

public class ObjectManager : MonoBehaviour
{
	private static ObjectManager _instance;

	public static ObjectManager I
	{
		get { return GetInstance(); }
	}

	private static ObjectManager GetInstance()
	{
		GameObject go = GameObject.Find( "ObjectManager" );
		if( go != null )
		{
			_instance = go.GetComponent<ObjectManager>();
		}
		else
		{
			_instance = new GameObject( "ObjectManager" ).AddComponent<ObjectManager>();
		}
		return _instance;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public GameObject CreateObject( string name_ )
	{
		GameObject prefab = Resources.Load( "Prefabs/Object/" + name_ ) as GameObject;
		return Instantiate( prefab ) as GameObject;
	}

	// 골드 (최대 5개)
	public void CreateGold( GameObject owner_, Vector3 position_, int gold_ )
	{
		// Gold is split over at most five coins, and the first gold % count coins get one extra.
		// For example, 17 gives 4, 4, 3, 3, 3; 0 or less spawns nothing.
		int count = Mathf.Min( gold_, 5 );
		for( int i = 0; i < count; i++ )
		{
			int coin = gold_ / count + ( ( i < gold_ % count ) ? 1 : 0 );
			CreateGainItem( owner_, position_, GainItemType.GOLD, ItemType.GOLD, 0, coin );
		}
	}

	public GainItemObject CreateGainItem( GameObject owner_, Vector3 position_, GainItemType gain_type, ItemType item_type, int item_id, int count_ )
	{
		GameObject obj = CreateObject( "GainItemObject" );
		obj.transform.parent = owner_.transform.parent;
		// The spawn point is scattered sideways and only upward from position_.
		obj.transform.position = position_ + new Vector3( Util.RandomMinMax( -60, 60 ), Util.RandomMinMax( 0, 60 ), 0 );

		GainItemObject gain_item = obj.GetComponent<GainItemObject>();
		gain_item.gainItemType = gain_type;
		gain_item.itemType = item_type;
		gain_item.itemId = item_id;
		gain_item.count = count_;
		// The gain type is checked before the item type, so only gains that are neither gold nor
		// diamond fall through to the potion or item-bag targets.
		if( gain_type == GainItemType.GOLD )
		{
			gain_item.targetPoint = GameUIManager.I.goldPoint.transform;
		}
		else if( gain_type == GainItemType.DIAMOND )
		{
			gain_item.targetPoint = GameUIManager.I.diamondPoint.transform;
		}
		else if( item_type == ItemType.POTION )
		{
			gain_item.targetPoint = GameUIManager.I.potionPoint.transform;
		}
		else
		{
			gain_item.targetPoint = GameUIManager.I.itemBagPoint.transform;
		}
		return gain_item;
	}
}
