/*
 * When it starts, gives every child rigidbody an upward impulse of random strength plus a small
 * random kick in any direction. After that, every frame adds a random spin about each body's own
 * vertical axis.
 */
using UnityEngine;

public class FreeGiftItem : MonoBehaviour
{
    private Rigidbody[] rigids;

    // Use this for initialization
    void Start()
    {
        rigids = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody body in rigids)
        {
            // The integer overload of Range returns 1 to 19, so the upward impulse varies about
            // twentyfold.
            body.AddForce(Vector3.up * UnityEngine.Random.Range(1, 20) + UnityEngine.Random.insideUnitSphere * 3, ForceMode.Impulse);
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Rigidbody body in rigids)
        {
            // The integer Range gives 0 to 29 as acceleration about the local Y axis.
            body.AddRelativeTorque(new Vector3(0, UnityEngine.Random.Range(0, 30), 0), ForceMode.Acceleration);
        }
    }
}
