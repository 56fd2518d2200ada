/*
 * Tracks internet reachability in the static online flag by polling every frame. On a change, it
 * calls each registered callback with the new value.
 */
using System.Collections.Generic;
using UnityEngine;


public class OnlineTester : MonoBehaviour
{
	public static bool online { get; protected set; }
	
	public bool editorOnline;
	
	private static OnlineTester instance;
	private List<OnlineStateChangeDelegate> callbacks;


	void Awake()
	{
		instance = this;
		// Created in Awake, so callbacks added before this Start are kept.
		callbacks = new List<OnlineStateChangeDelegate>();
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		// This first check sets the initial state without calling callbacks; changes found later
		// in Update do call them.
		CheckOnline(false);
	}

	void Update()
	{
		CheckOnline(true);
	}
	

	public static void AddCallback(OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Add(_callback);
	}
	public static void RemoveCallback(OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Remove(_callback);
	}

	private void CheckOnline(bool _callbacks)
	{
		bool oldStatus = online;
		
		// Any reachability other than NotReachable counts as online, so this reflects an available
		// network, not a confirmed connection.
		online = NetworkReachability.NotReachable != Application.internetReachability;
		
		if(oldStatus != online)
		{
			if(online)
			{
				Debug.Log("OnlineTester: now online");
			}
			else 
			{
				Debug.Log("OnlineTester: now offline");
			}
			
			if(_callbacks)
			{
				for(int i=0; i<callbacks.Count; i++)
				{
					callbacks[i](online);
				}		
			}
		}
	}
}
