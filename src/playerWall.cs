using UnityEngine;

public class playerWall : MonoBehaviour
{
    public int maxHealth;
    public int health;
    // Start is called before the first frame update
    void Start()
    {
        health = maxHealth;

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Reached by name through SendMessage. GameOver fires again on every hit once health is at or
    /// below zero.
    /// </summary>
    void TakeDamage(int dmg)
    {
        health -= dmg;
        if (health <= 0)
        {
            GameManager.gManager.GameOver();
        }

    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Enemy")
        {
            // Enemies that pass fully through the wall are removed.
            Destroy(col.gameObject);
        }
    }
}
