using UnityEngine;

public class tileBehavior : MonoBehaviour
{
    /// <summary>
    /// Each tile overwrites this in Start, so it holds whichever tile started last.
    /// </summary>
    public static tileBehavior pTiles;
    bool empty;
    public int id;
    
    public Sprite tile;
    public Sprite litTile;

    public GameObject tower;

    //check if a tower can still be placed on this tile
    bool isNotOccupied()
    {
        if (tower == null)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        pTiles = this;
        empty = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Runs every frame the cursor is over the collider, so highlighting and the click check repeat
    /// each frame.
    /// </summary>
    void OnMouseOver()
    {
        GameObject towerSelection = GameManager.gManager.towerPrefabSelection;
        int selectionPrice = GameManager.gManager.price;
        //tiles that tower can be spawned on has this id
        if(id != 0)
        {
            // Only tiles with a nonzero id light up or take towers.
            this.gameObject.GetComponent<SpriteRenderer>().sprite = this.litTile;
            
            //if a the mouse click on the tile and there is a tower
            if (Input.GetMouseButtonDown(0) && towerSelection != null && this.gameObject.transform.tag == "playerTiles")
            {
                Debug.Log(towerSelection);
                placeTower(towerSelection,selectionPrice);
            }
        }
    }

    void OnMouseExit()
    {
        this.gameObject.GetComponent<SpriteRenderer>().sprite = this.tile;
    }

    public void placeTower(GameObject towerUnitPrefab, int towerPrice)
    {
        //Instantiated unit will be stored in this game object and have the same rotation as the point its placed on.
        if(towerUnitPrefab == null)
        {
            return;
        }
            Debug.Log(towerUnitPrefab);
        if (isNotOccupied())
        {
            Debug.Log(id);
            Debug.Log("hereweare");
            // Places the tower at the tile's x and z at height 0.4. Keeping the reference marks
            // the tile as occupied.
            tower = Instantiate(towerUnitPrefab, new Vector3(this.transform.position.x, 0.4f, this.transform.position.z), Quaternion.identity);
            // The price was compared with the score only at selection, not here.
            GameManager.gManager.payCandy(towerPrice);
            // Clears only the local parameter. The manager's selection is cleared by payCandy.
            towerUnitPrefab = null;

            

        }


    }

    
}
