/*
 * Base for timed items. Update adds frame time while not paused and enabled. Once the total passes
 * lifeTime, it calls destroyItem, which disables the item, notifies itemDestroyDelegate and
 * destroys the object. Subclasses set _addToPlayer and override target to fetch components from
 * the player.
 */
using UnityEngine;

public class ItemBase : MonoBehaviourExtends
{
	public delegate void ItemDestroyDelegate(ItemBase item);
	[MultiRangeAttribute(0, 20, "Tempo em que este item ira fazer efeito no jogador.")]
	public float lifeTime;
	protected bool _addToPlayer;
	[CompactAttribute("Posicao em que o item ser criado em relacao ao jogador para que ele possar ser utilizado usando a GUI.")]
	public Vector2 initialPosition;
	public ItemDestroyDelegate itemDestroyDelegate;
	protected Transform _target;
	protected float totalTime;
	public bool addToPlayer
	{
		get
		{
			return _addToPlayer;
		}
	}
	public virtual Transform target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
		}
	}
	#region MonoBehaviourExtends methods
	protected override void Awake()
	{
		base.Awake();
	}
	protected virtual void Update()
	{
		if(!pause && isEnabled)
		{
			totalTime += Time.deltaTime;
			// With lifeTime 5, destroyItem runs on the first frame after five seconds of unpaused,
			// enabled time.
			if(totalTime > lifeTime)
			{
				destroyItem();
			}
		}
	}
	#endregion
	public virtual void destroyItem()
	{
		// Cleared before the delegate runs, so listeners already see the item disabled.
		_isEnabled = false;
		if(itemDestroyDelegate != null)
		{
			itemDestroyDelegate(this);
		}
		Destroy(gameObject);
	}
}
