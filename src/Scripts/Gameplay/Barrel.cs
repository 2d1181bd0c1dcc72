using UnityEngine;

// A barrel of resources dropped by a killed enemy; the player taps it for income.
public class Barrel : InteractiveElement
{
	public int amount;
	public float speed = 4f;

	private Vector3 destination;

	// Pops a barrel at the position, sends it to the destination and registers it for taps.
	public Barrel Instantiate(Vector3 position, Vector3 destination, int amount)
	{
		GameObject barrelObject = SceneResources.Pop(gameObject, position, Quaternion.identity);
		barrelObject.SetActive(true);
		Barrel barrel = barrelObject.GetComponent<Barrel>();
		barrel.destination = destination;
		barrel.amount = amount;
		barrel.RegisterElement();
		return barrel;
	}

	public void Take()
	{
		UnregisterElement();
		gameObject.SetActive(false);
		SceneResources.Push(gameObject);
	}

	private void Update()
	{
		position = Vector3.MoveTowards(position, destination, speed * Time.deltaTime);
	}
}
