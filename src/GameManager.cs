/*
 * Holds the match state behind the static gManager: a candy balance that grows on a timer and
 * falls when a tower is placed, the tower prefab and price chosen for placement, and the win and
 * lose panels. TowerSelection stores a choice through saveTowerSelection, the clicked tile reads
 * it back and calls payCandy, and enemies and towers pass themselves to PlayDeath or Death.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UIElements;

//Keeps all game states
//Save Tower selection
//Save candy score
public class GameManager : MonoBehaviour
{
    public static GameManager gManager;
    public GameObject gameWonPanel;
    public GameObject gameOverPanel;
    public GameObject towerSelector;
    public GameObject towerPrefabSelection;
    public int price;
    public GameObject WaveText;

    bool gameOn;

    //Candy Generation
    public int candyAdd;
    public float candyTimer;
    public int selectedTileId;
    public TextMeshProUGUI scoreText;
    public int candyScore;

    void Start()
    {
        candyScore = 60;
        scoreText.text = candyScore.ToString();
        // timeScale is not reset by a scene load, so this undoes the pause left by GameWon or
        // GameOver.
        Time.timeScale = 1;
        gameOn = true;
        // Set in Start, so other scripts can read gManager only after this Start has run.
        gManager = this;
        InvokeRepeating("addCandy", candyTimer, candyTimer);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            GameWon();
        }
    }
    
    void FixedUpdate()
    {
        
    }

    public void addCandy()
    {
        CandyScore(candyAdd,true);
    }

    public void payCandy(int candyPrice)
    {
        // Clearing the selection makes the next placement need a new pick from TowerSelection.
        towerPrefabSelection = null;
        Debug.Log(candyPrice);
        CandyScore(candyPrice, false);
    }

    public void CandyScore(int candy, bool add)
    {
        //if true we add candy to score
        if (add == true)
        {
            candyScore += candy;
        }
        //else we remove from score
        else
        {
            candyScore -= candy;
        }
        // There is no lower bound: with 60 candy, paying 80 shows -20.
        scoreText.text = candyScore.ToString();
    }

    public void GameWon()
    {
        Time.timeScale = 0;
        if (gameWonPanel == null)
        {
            return;
        }
        else
        {
            gameOn = false;
            WaveText.SetActive(false);
            gameWonPanel.SetActive(true);
        }
    }

    public void GameOver()
    {
        Time.timeScale = 0;
        if (gameOverPanel == null)
        {
            return;
        }
        else
        {
            WaveText.SetActive(false);
            gameOverPanel.SetActive(true);
        }
    }

    public void saveTowerSelection(GameObject towerPrefab,int towerPrice)
    {
        towerPrefabSelection = towerPrefab;
        //set price
        price = towerPrice;
    }

    public void Death(GameObject dead)
    {
        Destroy(dead);
    }

    public void PlayDeath(GameObject obj)
    {
        StartCoroutine(DeathAnim(obj));
    }

    IEnumerator DeathAnim(GameObject obj)
    {
        //inactive normal
        //active dead
        obj.transform.GetChild(0).gameObject.SetActive(false);
        obj.transform.GetChild(1).gameObject.SetActive(true);
        // This wait runs on scaled time, so while timeScale is 0 the object is not destroyed.
        yield return new WaitForSeconds(2);
        Death(obj);
    }
}
