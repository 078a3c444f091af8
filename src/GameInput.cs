/*
 * A singleton that sends each frame's touches to TouchHandler objects grouped in three priority
 * layers. On TouchPhase.Began, each handler in each layer is offered the touch until one returns
 * RESULT_HANDLED. The finger id is then bound to that layer and handler id, and its later Moved,
 * Stationary, Ended and Canceled phases go only to that handler. Handlers add and remove
 * themselves through the static Register and Unregister, which do nothing until Awake has set the
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInput : MonoBehaviour
{
	/// <summary>
	/// Lower layer numbers are searched first for a new touch, so the pause menu takes touches
	/// before game buttons, and game buttons before the game.
	/// </summary>
	public const int LAYER_PAUSEMENU = 0;
	public const int LAYER_GAMEBUTTONS = 1;
	public const int LAYER_GAME = 2;
	public const int COUNT_LAYERS = 3;
	
	// layers
	LinkedList<TouchHandler>[] inputLists;

	// touch metadata
	Dictionary<int, int> mapTouchToLayer;
	/// <summary>
	/// Maps a finger id to the touchHandlerId that claimed it, or -1 when no handler claimed it.
	/// </summary>
	Dictionary<int, int> mapTouchToHandler;
	
	private static GameInput singleton = null;
	
	// public input source
	public static Vector2 axis;
	
	private bool ignoreInput;
	
	
	/// <summary>
	/// The counter is static and starts at 1 and only grows, so the -1 stored for an unclaimed
	/// finger never matches a handler.
	/// </summary>
	private static int nextInputId = 1;
	
	// Use this for initialization
	public void Awake()
	{
		// store the singleton
		if ( singleton )
		{
			Debug.LogError("GameInput already defined");
		}
		singleton = this;
		
		// create empty layers
		inputLists = new LinkedList<TouchHandler>[COUNT_LAYERS];
		int i;
		for ( i = 0; i < COUNT_LAYERS; i++ )
		{
			inputLists[i] = new LinkedList<TouchHandler>();
		}
		
		mapTouchToLayer = new Dictionary<int, int>();
		mapTouchToHandler = new Dictionary<int, int>();
		
		ignoreInput = false;
	}
	
	void Reg( TouchHandler t, int layer )
	{
		// AddFirst means the most recently registered handler in a layer is offered new touches
		// first. Each registration, including a re-registration, hands out a fresh id.
		inputLists[layer].AddFirst(t);
		t.touchHandlerId = nextInputId;
		nextInputId++;
	}
	
	void Unreg( TouchHandler t, int layer )
	{
		// Removing a handler that is not in the list leaves the list unchanged.
		inputLists[layer].Remove(t);
	}
	
	public static void Register( TouchHandler t, int layer )
	{
		if ( singleton )
		{
			singleton.Reg( t, layer);
		}
	}
	
	public static void Unregister( TouchHandler t, int layer )
	{
		if ( singleton )
		{
			singleton.Unreg( t, layer );
		}
	}
	
	public void HandleTouch( Touch t )
	{
		if ( t.phase == TouchPhase.Began )
		{
			// see if we already know in which layer this active finger is active
			if ( mapTouchToLayer.ContainsKey(t.fingerId) )
			{
				// A stale entry from a finger whose end was never seen is dropped, because
				// Dictionary.Add below throws on a duplicate key.
				Debug.Log("touch already active!  resetting touch");
				mapTouchToLayer.Remove(t.fingerId);
			}
			if ( mapTouchToHandler.ContainsKey(t.fingerId) )
			{
				mapTouchToHandler.Remove(t.fingerId);
			}
			
			int i = 0;
			int handler = -1;
			for ( i = 0; i < COUNT_LAYERS; i++ )
			{
				LinkedList<TouchHandler> ll = inputLists[i];
				bool exitFor = false;
				foreach ( TouchHandler th in ll )
				{
					if ( th.TouchBegan( t.position ) == TouchHandler.RESULT_HANDLED )
					{
						exitFor = true;
						handler = th.touchHandlerId;
						break;
					}
				}
				if ( exitFor )
				{
					break;
				}
			}
			// When no handler accepts the touch, i ends at COUNT_LAYERS and handler stays -1, so later
			// phases of this finger skip dispatch through the layer < COUNT_LAYERS check.
			mapTouchToLayer.Add( t.fingerId, i );
			mapTouchToHandler.Add( t.fingerId, handler );
			return;
		}

		if ( t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary )
		{
			if ( mapTouchToLayer.ContainsKey(t.fingerId) && mapTouchToHandler.ContainsKey(t.fingerId) )
			{
				int layer = mapTouchToLayer[t.fingerId];
				
				// if not a background layer
				if ( layer < COUNT_LAYERS )
				{
					// The handler is found again by id. If it has unregistered since the touch
					// began, the move goes to no one.
					int handler = mapTouchToHandler[ t.fingerId ];
					LinkedList<TouchHandler> ll = inputLists[layer];
					foreach ( TouchHandler th in ll )
					{
						if ( th.touchHandlerId == handler )
						{
							th.TouchMoved( t.position );
							break;
						}
					}
				}
			}
			return;
		}
		
		if ( t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled )
		{
			if ( mapTouchToLayer.ContainsKey(t.fingerId) && mapTouchToHandler.ContainsKey(t.fingerId) )
			{
				int layer = mapTouchToLayer[t.fingerId];
				int handler = mapTouchToHandler[t.fingerId];
				
				// if not a background layer
				if ( layer < COUNT_LAYERS )
				{
					LinkedList<TouchHandler> ll = inputLists[layer];
					foreach ( TouchHandler th in ll )
					{
						if ( th.touchHandlerId == handler )
						{
							th.TouchEnded( t.position );
							break;
						}
					}
				}
				// The finger's entries are removed even for unclaimed touches, freeing its id for
				// the next Began.
				mapTouchToLayer.Remove(t.fingerId);
				mapTouchToHandler.Remove(t.fingerId);
			}
			return;
		}
	}
	
	public static void SetIgnoreInput()
	{
		if ( singleton )
		{
			// Nothing shown here clears the flag, so Update stops dispatching for the rest of this
			// instance's life.
			singleton.ignoreInput = true;
		}
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if ( ignoreInput )
			return;
		
		int i, count;
		count = Input.touchCount;
		for ( i = 0; i < count; i++ )
		{
			Touch t = Input.touches[i];
			HandleTouch(t);
		}
	}
	
	public void LateUpdate()
	{
	}
}
