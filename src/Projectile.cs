/*
 * Moves a bullet along its own right axis each frame and, on touching an Enemy-tagged trigger,
 * sends it takeDamage with damage and destroys itself.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float bulletSpeed;
    public int damage;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * bulletSpeed);
    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject.tag == "Enemy")
        {
            hit.gameObject.SendMessage("takeDamage", damage);
            Debug.Log(hit.gameObject);
            Destroy(gameObject);

        }
    }
}
