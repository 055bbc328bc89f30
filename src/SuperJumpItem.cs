/*
 * A timed jump boost. Until ItemBase's lifetime ends, Update passes addMaxJumpHeight to the
 * target's PlataformMove each frame. Every onJump message plays the particle.
 */
using UnityEngine;

public class SuperJumpItem : ItemBase
{
	[MultiRangeAttribute(0, 5, "Modifica a altura m√°xima do pulo que o alvo pode alcan√ßar.")]
	public float addMaxJumpHeight;
	public ParticleSystem particle;
	protected PlataformMove plataform;
	#region ItemBase
	public override Transform target
	{
		get
		{
	        return _target;
		}
		set
		{
			_target = value;
			plataform = value.GetComponent<PlataformMove>();
		}
	}
	#endregion
	#region MonoBehaviourExtends methods
	protected override void Awake()
	{
		_addToPlayer = true;
		base.Awake();
		MessageDispatcher.AddListener<PlayerMessage>("onJump", new Callback<PlayerMessage>(onPlayerJump));
	}
	protected override void Update()
	{
		base.Update();
		// Has no effect until a target with PlataformMove is set.
		if(plataform != null)
		{
			// Applied every frame rather than once.
			plataform.modifyPlataformJumpHeight(addMaxJumpHeight);
		}
	}
	#endregion
	#region message observer methods
	protected void onPlayerJump (Message message)
	{
		if(particle!=null)
		{
			particle.Play();
		}
	}
	#endregion
}
