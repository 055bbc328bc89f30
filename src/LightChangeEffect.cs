using UnityEngine;

/// <summary>
/// Drives the light-change effect: while active, its trigger destroys any enemy it touches through
/// the enemy manager, and destroyEffect reports completion and removes the effect's parent. start
/// must be called before any trigger or pause, because it sets the manager, the particle system and
/// the callback.
/// </summary>
public class LightChangeEffect : MonoBehaviourExtends {
	
	public delegate void changeEffectFinish();
	
	protected EnemyManager enemyManager;
	protected ParticleSystem particle;
	protected changeEffectFinish changeEffectcFinishDelegate;
			
	void OnTriggerEnter(Collider collider)
	{
		EnemyBase enemy = collider.gameObject.GetComponent<EnemyBase>();
		
		if(enemy!=null ){
			// This effect object is passed as the destroyer, so enemy handlers can tell a
			// light-change kill from other kills.
			enemyManager.destroyEnemy(collider.gameObject,gameObject,true);
		}
		
	}
	
	public void start(EnemyManager enemyManager, changeEffectFinish changeEffectcFinishDelegate)
	{
		particle = transform.parent.GetComponent<ParticleSystem>();
		this.changeEffectcFinishDelegate = changeEffectcFinishDelegate;
		this.enemyManager = enemyManager;
		particle.Play(true);
		animation.Play();
	}
	
	public override void onPause (PauseMessage pauseMessanger)
	{
		base.onPause (pauseMessanger);
		if(pause){
			particle.Pause();
			animation["animacao_quadrado"].speed = 0;
		}else{
			particle.Play();
			animation["animacao_quadrado"].speed = 1;
		}
			
	}
	
	public void destroyEffect()
	{
		// The callback runs before the object is deactivated and its parent destroyed, so the
		// owner can finish the change first.
		changeEffectcFinishDelegate();
		gameObject.SetActive(false);
		Destroy(transform.parent.gameObject);
	}
}
