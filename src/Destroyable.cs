/*
 * Breaks this object apart when a collider on the PlayerProjectiles layer enters its trigger, with
 * a random chance per hit. A break spawns piecesAmount copies of the pieces prefab at this
 * position, pushes each with random forces and then destroys this object.
 */
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (BoxCollider2D))]
public class Destroyable : MonoBehaviour 
{
	[Header ("Set the pieces and how much will be")]
	public GameObject pieces;
	public int piecesAmount;
	
	[Header ("Set the force apply on the pieces")]
	public int forces = 300;
	
	private void Start () 
	{
		// Objects on the Destroyable layer pass through Player, Enemies and each other in 2D
		// physics.
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Destroyable"), LayerMask.NameToLayer ("Player"));
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Destroyable"), LayerMask.NameToLayer ("Enemies"));
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Destroyable"), LayerMask.NameToLayer ("Destroyable"));
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if(col.transform.gameObject.layer == LayerMask.NameToLayer("PlayerProjectiles"))
		{
			// Range(0, 2) above 1.5 passes for about a quarter of hits; other hits do nothing.
			if(Random.Range(0f, 2f)>1.5f)
			{
				for(int a = 0; a<piecesAmount; a++)
				{
					GameObject tempPiece = Instantiate(pieces, transform.position, transform.rotation);
					// The int overload of Random.Range excludes its maximum, so with forces 300
					// each axis gets a force from -300 to 299.
					tempPiece.GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(-forces, forces));
					tempPiece.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(-forces, forces));
				}
				
				Destroy(this.gameObject);
			}
		}
	}
}
