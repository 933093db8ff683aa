using UnityEngine;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{
	/// <summary>
	/// Prefabs set in the inspector; each one's GameObject name becomes its key in effectDic, so
	/// two entries with the same name make Dictionary.Add throw in Start.
	/// </summary>
	public List<GameObject> effectList = new List<GameObject>();
	public Dictionary<string, GameObject> effectDic = new Dictionary<string, GameObject>();
	
	public List<GameObject> particleList = new List<GameObject>();
	public Dictionary<string, GameObject> particleDic = new Dictionary<string, GameObject>();
	
	private static EffectManager _instance;
	
	public static EffectManager I
	{
		get { return GetInstance(); }
	}
	
	/// <summary>
	/// Searches the scene by name on every access instead of reusing _instance; if nothing is named
	/// EffectManager, a new empty one is made, and its lists and dictionaries hold no prefabs.
	/// </summary>
	private static EffectManager GetInstance() 
	{
		GameObject go = GameObject.Find( "EffectManager" );
		if( go != null ) 
		{
			_instance = go.GetComponent<EffectManager>();
		} 
		else 
		{
			_instance = new GameObject( "EffectManager" ).AddComponent<EffectManager>();
		}
		return _instance;
	}

	void Start()
	{
		for( int i = 0; i < effectList.Count; i++ )
		{
			effectDic.Add( effectList[i].name, effectList[i] );
		}

		for( int i = 0; i < particleList.Count; i++ )
		{
			particleDic.Add( particleList[i].name, particleList[i] );
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public GameObject CreateEffect( string name_ )
	{
		// Unknown names return null instead of throwing, so callers have to check the result.
		if( effectDic.ContainsKey( name_ ) == false )
		{
			return null;
		}
		
		GameObject go = (GameObject)Instantiate( effectDic[name_] );
		return go;
	}

	public GameObject CreateParticle( string name_ )
	{
		if( particleDic.ContainsKey( name_ ) == false )
		{
			return null;
		}
		
		GameObject go = (GameObject)Instantiate( particleDic[name_] );
		return go;
	}

	public GameObject CreateHitEffect( GameObject target_, AttackInfo attack_info )
	{
		if( attack_info.hitEffect == HitEffect.NONE )
		{
			return null;
		}
		
		// The animator index comes from the hit type: LAUNCH gives 2, MAGIC 3 and CANNON 4, and
		// any other type except NONE falls back to 1.
		int index = 0;
		if( attack_info.hitEffect == HitEffect.LAUNCH )
		{
			index = 2;
		}
		else if( attack_info.hitEffect == HitEffect.MAGIC )
		{
			index = 3;
		}
		else if( attack_info.hitEffect == HitEffect.CANNON )
		{
			index = 4;
		}
		else
		{
			index = 1;
		}
		
		Vector3 pos = target_.transform.position;
		// An explicit hit point wins; otherwise the effect keeps the target's x and z but takes
		// its height from the attacking object, e.g. a target at (300, 0) hit by an attack at y
		// 120 gives (300, 120).
		if( attack_info.hitPoint != null )
		{
			pos = attack_info.hitPoint.position;
		}
		else
		{
			pos.y = attack_info.gameObject.transform.position.y;
		}
		
		GameObject effect = CreateEffect( "Effect_Hit" );
		effect.transform.parent = target_.transform.parent;
		effect.transform.position = pos;
		effect.transform.localScale = attack_info.transform.localScale;
		
		Animator anim = effect.GetComponent<Animator>();
		anim.SetInteger( "Index", index );
		
		return effect;
	}
	
	/// <summary>
	/// Same steps as the AttackInfo overload, reading the fields from a SkillAttackInfo.
	/// </summary>
	public GameObject CreateHitEffect( GameObject target_, SkillAttackInfo skill_attack_info )
	{
		if( skill_attack_info.hitEffect == HitEffect.NONE )
		{
			return null;
		}
		
		int index = 0;
		if( skill_attack_info.hitEffect == HitEffect.LAUNCH )
		{
			index = 2;
		}
		else if( skill_attack_info.hitEffect == HitEffect.MAGIC )
		{
			index = 3;
		}
		else if( skill_attack_info.hitEffect == HitEffect.CANNON )
		{
			index = 4;
		}
		else
		{
			index = 1;
		}
		
		Vector3 pos = target_.transform.position;
		if( skill_attack_info.hitPoint != null )
		{
			pos = skill_attack_info.hitPoint.position;
		}
		else
		{
			pos.y = skill_attack_info.gameObject.transform.position.y;
		}
		
		GameObject effect = CreateEffect( "Effect_Hit" );
		effect.transform.parent = target_.transform.parent;
		effect.transform.position = pos;
		effect.transform.localScale = skill_attack_info.transform.localScale;
		
		Animator anim = effect.GetComponent<Animator>();
		anim.SetInteger( "Index", index );
		
		return effect;
	}

	public GameObject CreateHitNumberEffect( GameObject target_, float xDir, int number_, bool is_critical )
	{
		Character character = target_.GetComponent<Character>();
		
		GameObject effect = null;
		// User characters get the Hit2 number prefab; every other character type gets Hit1.
		if( character.characterType == CharacterType.USER )
		{
			effect = CreateEffect( "GraphicNumberText-Hit2" );
		}
		else
		{
			effect = CreateEffect( "GraphicNumberText-Hit1" );
		}
		
		effect.transform.parent = target_.transform.parent;
		effect.transform.position = target_.transform.position;
		effect.GetComponent<GraphicNumberText>().SetNumber( number_ );
		
		// A zero xDir makes the number float straight up with no gravity; any other value throws
		// it sideways in that direction and leaves gravity on.
		if( xDir == 0.0f )
		{
			effect.rigidbody2D.AddForce( new Vector2( 0.0f, 100.0f ) );
			effect.rigidbody2D.gravityScale = 0.0f;
		}
		else
		{
			// Random.Range with ints excludes the max, so x is 1.00 to 1.99 times xDir and y is
			// 2.00 to 3.99; e.g. xDir -1 with picks 150 and 300 gives (-1.5, 3), which normalizes
			// to about (-0.45, 0.89) and is then scaled by 400 to 599.
			Vector2 vec = new Vector2( Random.Range( 100, 200 ) * 0.01f * xDir, Random.Range( 200, 400 ) * 0.01f );
			effect.rigidbody2D.AddForce( vec.normalized * Random.Range( 400, 600 ) );
		}
		if( xDir == 0.0f )
		{
			effect.rigidbody2D.gravityScale = 0.0f;
		}
		
		// Critical hits enlarge the number, raise its sorting order, and add a text effect 100
		// units above it.
		if( is_critical == true )
		{
			effect.transform.localScale = new Vector3( 1.5f, 1.5f, 1.0f );
			
			effect.GetComponent<GraphicNumberText>().SetSortingOrder( 9 );
			
			GameObject text_effect = CreateEffect( "GraphicText" );
			text_effect.transform.parent = target_.transform.parent;
			text_effect.transform.position = effect.transform.position + new Vector3( 0.0f, 100.0f, 0.0f );
			Animator anim = text_effect.GetComponent<Animator>();
			anim.SetInteger( "Index", 1 );
			text_effect.GetComponent<GraphicText>().SetText( 0u );
		}
		
		return effect;
	}
}
