using UnityEngine;

public class TowerSelection : MonoBehaviour
{
    //use these to place the object to the world
    public GameObject selectedUnit;
    //check if well be getting another gameObject with same script
    bool selected;
    //selection price
    public int price;
    //get candy
    public int currency;

    /// <summary>
    /// Affordability is checked only here. The score is not checked again when the tower is placed.
    /// </summary>
    public void selectTower()
    {
        //get the candy score to compare
        currency = GameManager.gManager.candyScore;
        //compare currency to the price
        if (currency >= price)
        {
            GameManager.gManager.saveTowerSelection(selectedUnit,price);
        }
        else
        {
            // On failure, any earlier selection stays saved in GameManager.
            Debug.Log("Not enough money!");
        }

    }
}
