using UnityEngine;

/// <summary>
/// When the target enters while airborne, this obstacle plays its attack animation and destroys
/// enemies in a line as long as killDirection, to the side it points.
/// </summary>
public class HelpObstacle : MonoBehaviourExtends {
	
	public Transform 				target;
	public string 					normalAnimation;
	public string 					attackAnimation;
	[MultiRangeAttribute(-2, 2, "Direcao e tamanho em X do alcance do inimigo")]
	public float 					killDirection;
	public EnemyManager 			enemyManager;
	
	protected tk2dAnimatedSprite 	tk2danimation;
	
	#region Life Cycle
	
	protected override void Awake () {
		base.Awake();
		
		tk2danimation = GetComponent<tk2dAnimatedSprite>();
		tk2danimation.Play(normalAnimation);
	}
	
	#endregion
	
	#region Callbacks
	
	void OnTriggerEnter(Collider collider) {
		// A grounded target does not trigger the attack; the target needs a PlataformMove.
		if (collider.transform == target && !target.GetComponent<PlataformMove>().isGround) {
			killNearEnemies();
		}
	}
	
	#endregion
	
	#region Kill near enemies
	
	/**
	 * Mata os inimigos próximos desse obstáculo
	**/
	private void killNearEnemies() {
		// The delegate is set before Play so the end of this animation is caught.
		tk2danimation.animationCompleteDelegate = attackFinish;
		tk2danimation.Play(attackAnimation);
		
		EnemyBase enemy;
		// Procura os inimigos na mesma linha horizontal desse obstáculo
		RaycastHit[] hits = Physics.SphereCastAll(this.transform.position, 0.1f, Vector3.right * killDirection, Mathf.Abs(killDirection));
		foreach(RaycastHit hit in hits) {
			enemy = hit.collider.gameObject.GetComponent<EnemyBase>();
			if (enemy != null) {
				// Only hits carrying EnemyBase are destroyed; other colliders in the sweep are
				// skipped.
				enemyManager.destroyEnemy(hit.collider.gameObject, this.gameObject, true);
			}
        }
	}
	
	/**
	 * Método chamado quando a animação de ataque termina
	**/
	private void attackFinish(tk2dAnimatedSprite sprite, int animation) {
		// Cleared so that the normal animation finishing does not call this method again.
		tk2danimation.animationCompleteDelegate = null;
		tk2danimation.Play(normalAnimation);
	}
	
	#endregion
}
