/*
 * Walks an enemy left at speed while it has health; takeDamage, sent by Projectile, lowers health
 * and at zero hands the object to GameManager.PlayDeath, and touching the wall or a tower sends
 * that object TakeDamage with dmg.
 */
using UnityEngine;

public class enemy : MonoBehaviour
{
    public float speed;
    public int health;
    public int maxHealth;
    public int rewardCandy;
    public GameObject deathAnim;
    public int dmg;
    public int damage = 1;

    void Start()
    {
        health = maxHealth;
    }

    void Update()
    {
        if (health > 0)
        {
            transform.Translate(Vector3.left * Time.deltaTime * speed);
        }
        else
        {
            transform.Translate(Vector3.left * Time.deltaTime * 0);
        }
    }

    public void takeDamage(int damage)
    {
        Debug.Log("Took damage!");
        health -= damage;
        if (health <= 0)
        {
            // Untagged, the dying enemy draws no fire and bullets pass it.
            gameObject.tag = "Untagged";
            GameManager.gManager.PlayDeath(gameObject);
        }
    }
   
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "playerWall" || col.gameObject.tag == "Tower")
        {
            // SendMessage requires a TakeDamage receiver on the object, as playerWall and
            // TowerController have.
            col.gameObject.SendMessage("TakeDamage", dmg);
        }

    }
}
