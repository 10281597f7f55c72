/*
 * Starts a coroutine that prints the time before and after a configurable delay.
 */
using UnityEngine;
using System.Collections;

public class FuckingTest : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(Example(DOggererer));
        // Prints between the coroutine's two time prints, after its first one.
        print("Oh Shot");
    }
	public float DOggererer = 5.0f;
    private IEnumerator Example(float delay)
    {
        print(Time.time);
        yield return new WaitForSeconds(delay);
        print(Time.time);
    }
}
