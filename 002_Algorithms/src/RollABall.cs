/*
 * Pushes the rigidbody by device tilt, then spins the transform to match the distance it actually
 * moved, giving a rolling look.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RollABall : MonoBehaviour
{
	[SerializeField] private float speed;
	private float circ;
	private Vector3 previousPosition;
	[SerializeField] private Vector3 tilt = Vector3.zero;

	void Start ()
	{
		// Uses the collider's x extent as the radius; a 0.5 extent gives about 3.14.
		circ = 2*Mathf.PI*GetComponent<Collider>().bounds.extents.x;
		previousPosition = transform.position;
	}

	void Update()
	{
		tilt.x = -Input.acceleration.y;
		tilt.z = Input.acceleration.x;
		GetComponent<Rigidbody>().AddForce(tilt * speed * Time.deltaTime);
	}

	void LateUpdate()
	{
		Vector3 movement = transform.position - previousPosition;
		// Swaps x and z to turn ground motion into a horizontal spin axis.
		movement = new Vector3(movement.z, 0, -movement.x);
		// With circ 3.14, moving 0.5 along x yields about -57 degrees on z.
		transform.Rotate(movement/circ*360,Space.World);
		previousPosition = transform.position;
	}
}
