/*
 * Gives a tower health and a timed shot: every attackSpeed seconds it casts a ray along its right
 * axis and spawns a bullet at bulletPoint if the ray first hits an Enemy.
 */
using UnityEngine;

public class TowerController : MonoBehaviour
{
    //has a shooting function and what not
    public int health;
    public int maxHealth;
    public int damage;
    public float attackSpeed;
    public float lastAttack;
    public GameObject bulletPoint;
    public GameObject bulletPrefab;


    void Start()
    {
        health = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        FormBullet();
    }

    public void FormBullet()
    {
        if (Time.time > lastAttack + attackSpeed)
        {
            // The 10 only lengthens the debug line; this Raycast overload has no distance limit.
            Vector3 rayDirection = transform.TransformDirection(Vector3.right) * 10.0f;
            RaycastHit hit;
            Debug.DrawRay(this.transform.position, rayDirection, Color.blue);
            if (Physics.Raycast(this.transform.position, rayDirection, out hit))
            {
                if (hit.collider.tag == "Enemy")
                {
                    Instantiate(bulletPrefab, bulletPoint.transform.position, Quaternion.identity);
                }
            }
            // This is reset even on a miss, so with attackSpeed 1.5 and lastAttack 3 the next
            // check comes after time 4.5.
            lastAttack = Time.time;
        }

    }
    
    void TakeDamage(int dmg)
    {
        health -= dmg;
        if (health <= 0)
        {
            GameManager.gManager.Death(gameObject);
        }
    }

}
