/*
 * Calls a method named in the inspector through reflection, passing at most one argument taken
 * from the stored int, float, string or bool field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class ExecuteFunction : MonoBehaviour
{
	[System.Serializable]
	public class ExecuteFunctionData
	{
		public GameObject		gameObject;
		public Component		component;
		public string			functionName;
		public int				intValue;
		public float			floatValue;
		public string			stringValue = string.Empty;
		public Boolean			boolValue;
	}
	
	public List<ExecuteFunctionData> fuctionDataList = new List<ExecuteFunctionData>();
	
	void Start()
	{
	}

	void Update()
	{
	}
	
	public void Execute( int index_ )
	{
		if( index_ >= fuctionDataList.Count )
		{
			return;
		}

		Type type;
		object obj;
		
		// The component is the target when it is set; otherwise the method is looked up on the
		// GameObject type itself.
		if( fuctionDataList[index_].component == null )
		{
			type = fuctionDataList[index_].gameObject.GetType();
			obj = fuctionDataList[index_].gameObject;
		}
		else
		{
			type = fuctionDataList[index_].component.GetType();
			obj = fuctionDataList[index_].component;
		}
		
		// GetMethod by name alone finds only public methods and throws if the name is overloaded.
		MethodInfo method = type.GetMethod( fuctionDataList[index_].functionName );
		ParameterInfo[] parameterInfo = method.GetParameters();
		if( parameterInfo.Length == 0 )
		{
			method.Invoke( obj, new object[]{} );
		}
		else
		{
			// Only the first parameter's type picks the value; a method whose first parameter is
			// none of these four types is not invoked.
			if( parameterInfo[0].ParameterType == typeof( int ) )
			{
				object[] args = new object[] { fuctionDataList[index_].intValue };
				method.Invoke( obj, args );
			}
			else if( parameterInfo[0].ParameterType == typeof( float ) )
			{
				object[] args = new object[] { fuctionDataList[index_].floatValue };
				method.Invoke( obj, args );
			}
			else if( parameterInfo[0].ParameterType == typeof( string ) )
			{
				object[] args = new object[] { fuctionDataList[index_].stringValue };
				method.Invoke( obj, args );
			}
			else if( parameterInfo[0].ParameterType == typeof( bool ) )
			{
				object[] args = new object[] { fuctionDataList[index_].boolValue };
				method.Invoke( obj, args );
			}
		}
	}
}
