using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class InputHandler : MonoBehaviour
{
    public delegate void ResetAction();
    public delegate void UnitAction(UnitObject unit);
    public delegate void VoidAction();


    /// <summary>
    /// Single instance set in Awake; a later InputHandler replaces the earlier one.
    /// </summary>
    public static InputHandler instance;



    public Sprite unselectedTile, selectedTile;
    MapTileData tileAtMousePosition;

    UnitObject foundUnit;
    //double click time between to click the tile
    float lastClickTime;
    MapTileData lastClickedTile;


    /// <summary>
    /// World-space radius for the click overlap test; with the snapped mouse position it decides
    /// which collider a click hits.
    /// </summary>
    public float clickRadius = 0.125f;
    string targetTag = "SpawnPoint";
    /// <summary>
    /// Seconds allowed between two clicks on the same tile for them to count as a double click that
    /// places the held unit.
    /// </summary>
    float doubleClickTime = 0.25f;

    [SerializeField] private Button sellButton; // Reference to the sell button
    [SerializeField] private Button DMGUpgrade; //referance to the damage button
    [SerializeField] private Button RangeUpgrade; // Reference to the range button
    [SerializeField] private Button FRUpgrade; // Reference to the Fire Rate button

    public TextMeshProUGUI PopUp; // Text Popup for not enough money

    public static event ResetAction HandleReset;
    public static event UnitAction HandleSelectedUnit;
    public static event VoidAction CancelSelection;
    public static event UnitAction HandleHoldUnit;
    public static event VoidAction CancelHeldSelection;

    public UnitShopHandler unitShopHandler;
    private UnitObject selectedUnit; // The currently selected unit

    public Text rangeUpgradeCostText;
    public Text damageUpgradeCostText;
    public Text fireRateUpgradeCostText;


    /// <summary>
    /// Filled by HighlightTilesInRange; stays null until a unit has been clicked.
    /// </summary>
    public List<MapTileData> tilesInRange { get; private set; } // List of tiles within range











    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        WaveHandler.Initialize(targetTag);
    }
    void Update()
    {
        HandleInput();
    }
    void HandleInput()
    {
        //if we press the mouse button
        if (Input.GetMouseButtonDown(0))
        {
            //found the position of it
            Vector3 mousePosition = FoundMousePosition();

            // The mouse position is snapped first, so the overlap test runs at the snapped point,
            // not the raw cursor.
            GameObject objectAtMousePosition = GetObjectAtMousePosition(mousePosition);
            //hoever we need to clear this tile and makes it goes to pure before doing anything else
            ClearHighlightedTiles(); // Clear previously highlighted tiles
            if (EventSystem.current.IsPointerOverGameObject()){
                return; // If pointer is over UI element, ignore clicks on game objects
            }
            if (objectAtMousePosition != null && objectAtMousePosition.CompareTag("Unit")) // Check by tag instead of using a manager list
            {
                // Clicking a placed unit drops any unit held for placement, so the next empty
                // click does not place it.
                UnitHandler.CurrentlyHeldUnit = null;
                UnitHandler.CurrentUnitHeld = null;
                selectedUnit = null;
                UnitObject clickedUnit = objectAtMousePosition.GetComponent<UnitObject>();
                HandleUnitClick(clickedUnit);
            }
            else{
                unitShopHandler.ShowUnitCardPanel();
                // Invoked without a null check; with no subscriber this throws.
                CancelHeldSelection.Invoke();
                //if we have curr unit holding
                if (UnitHandler.CurrentUnitHeld != null)
                {
                    ClearHighlightedTiles();
                    //and double click it right away without clicking the shop again in 0.25 sec
                    if ((Time.time - lastClickTime) <= doubleClickTime && lastClickedTile != null && lastClickedTile == tileAtMousePosition)
                    //place the unit on the tile
                        PlaceUnitOnTile(lastClickedTile); // Pass the last clicked tile
                    else
                    {
                        // A first click, or a slow or different second click, starts a new
                        // double-click window on this tile.
                        lastClickTime = Time.time;
                        lastClickedTile = tileAtMousePosition;
                        foundUnit = null;
                    }
                }
                else if (objectAtMousePosition != null && objectAtMousePosition.CompareTag(targetTag))
                {
                    ClearHighlightedTiles();
                    Debug.Log("Object clicked: " + objectAtMousePosition.name);
                    // The hover tint is reset by hand because starting the wave does not fire
                    // OnMouseExit.
                    objectAtMousePosition.GetComponent<HoverEffect>().ReturnColor();
                    WaveHandler.StartNextWave();
                }
            }
        }
        // Q drops the held unit and its tile highlight. CancelSelection is null-checked but
        // CancelHeldSelection is not.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            if (tileAtMousePosition != null && tileAtMousePosition.tileType == MapTileData.TileType.EMPTY)
            {
                tileAtMousePosition.spriteReference.sprite = unselectedTile;
            }

            tileAtMousePosition = null;

            UnitHandler.CurrentUnitHeld = null;
            UnitHandler.CurrentlyHeldUnit = null;

            if (CancelSelection != null)
                CancelSelection();
     
            CancelHeldSelection.Invoke(); // Cancel selection of any held unit
        }
    }
    /// <summary>
    /// Snaps the cursor to the tile grid and, while a unit is held, moves the EMPTY highlight to the
    /// tile under it. Example: x 1.3 gives round(2.6)/2 = 1.5.
    /// </summary>
    Vector3 FoundMousePosition()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.x = Mathf.Round(mousePosition.x * 2) / 2f;

        // After snapping x, x % 2 is 0, 0.5, 1 or 1.5; whole x uses a quarter step on y, half x a
        // half step, both shifted down 0.25.
        if (mousePosition.x % 2 == 0 || mousePosition.x % 2 == 1)//if the x position num is even or odd
        {
            // Example: y 0.6 gives round(2.4)/4 - 0.25 = 0.25.
            mousePosition.y = Mathf.Round(mousePosition.y * 4) / 4f - 0.25f;
        }
        else
        {
            mousePosition.y = Mathf.Round(mousePosition.y * 2) / 2f - 0.25f;
        }

        mousePosition.z = 0;

        if (UnitHandler.CurrentUnitHeld)
        {
            // Use SpatialHashing to find the nearest tile
            MapTileData currentTile = SpatialHashing.QueryObjectWithinRange(mousePosition, 0.125f);

            // Unhighlight the previous tile if it's different from the current one
            if (tileAtMousePosition != currentTile)
            {
                // Only EMPTY tiles get the highlight sprite, so only they are set back.
                if (tileAtMousePosition != null && tileAtMousePosition.tileType == MapTileData.TileType.EMPTY)
                    tileAtMousePosition.spriteReference.sprite = unselectedTile;
            }

            tileAtMousePosition = currentTile;
            // Highlight the new tile
            if (tileAtMousePosition != null && tileAtMousePosition.tileType == MapTileData.TileType.EMPTY)
                tileAtMousePosition.spriteReference.sprite = selectedTile;
        }

        return mousePosition;
    }

    GameObject GetObjectAtMousePosition(Vector3 mousePosition)
    {
        Collider2D hitCollider = Physics2D.OverlapCircle(mousePosition, clickRadius);
        if (hitCollider != null)
        {
            return hitCollider.gameObject;  // Return the detected object
        }
        return null;  // No object found
    }

    /// <summary>
    /// Same snapping as FoundMousePosition, without changing any highlight; returns the unit placed
    /// on the tile under the cursor, or null.
    /// </summary>
    UnitObject SelectUnit()
    {
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.x = Mathf.Round(mousePosition.x * 2) / 2.0f; // Round to nearest 0.5

        if (mousePosition.x % 2 == 0 || mousePosition.x % 2 == 1)
        {
            mousePosition.y = Mathf.Round(mousePosition.y * 4) / 4.0f - 0.25f; // Adjust y position
        }
        else
        {
            mousePosition.y = Mathf.Round(mousePosition.y * 2) / 2.0f - 0.25f;
        }

        mousePosition.z = 0; // Set Z position to 0 for 2D
        MapTileData currentTile = SpatialHashing.QueryObjectWithinRange(mousePosition, 0.125f);
        if (currentTile != null && currentTile.objectInSpace != null)
        {
            return currentTile.objectInSpace;
        }
        return null;
    }

    public static void InvokeHandleSelectedUnit(UnitObject unitPrefab) {
        HandleSelectedUnit?.Invoke(unitPrefab);
    }

    public static void InvokeHandleHoldUnit(UnitObject unit)
    {
        HandleHoldUnit?.Invoke(unit);
    }

    /// <summary>
    /// Money is checked and taken before the unit is placed; when short, the held unit is dropped
    /// so the player has to pick it again.
    /// </summary>
    void PlaceUnitOnTile(MapTileData targetTile)
    {
        if (UnitHandler.CurrentUnitHeld != null && targetTile.tileType == MapTileData.TileType.EMPTY)
        {
            // Get the unit cost from the UnitObject
            UnitData unitData = UnitHandler.CurrentUnitHeld.unitData;
            if(unitData != null){
                float unitCost = unitData.cost;

                if (CurrencyHandler.CurrentMoney >= unitCost) // Check if the player has enough money
                {
                    CurrencyHandler.RemoveMoney(unitCost); // Deduct the amount of money from the player
                    UnitHandler.PlaceUnit(targetTile); // Pass the target MapTileData
                    targetTile.spriteReference.sprite = unselectedTile;
                    // Cleared so a third quick click cannot count as another double click on the
                    // same tile.
                    lastClickedTile = null;
                }
                else
                {
                    Debug.Log("Not enough money to place this unit.");
                    UnitHandler.DeselectUnit();
                    targetTile.spriteReference.sprite = unselectedTile;
                    lastClickedTile = null;
                    StartCoroutine(NotEnoughMoney());
                }
            }
        }
    }

    /// <summary>
    /// Each call starts a new coroutine; an older one can clear the text while a newer message is
    /// showing.
    /// </summary>
    IEnumerator NotEnoughMoney()
    {
        PopUp.text = "Not enough money to place this unit.";
        yield return new WaitForSeconds(5);
        PopUp.text = "";
    }

    /// <summary>
    ///we are going to handle the unit click 
    /// </summary>
    /// <param name="unit"></param>
    void HandleUnitClick(UnitObject unit)
    {
        // Invoked without a null check; this throws when nothing has subscribed to HandleHoldUnit.
        HandleHoldUnit.Invoke(unit); // Select the clicked unit
        selectedUnit = unit; // Store the reference

        ClearHighlightedTiles();
        unitShopHandler.ShowUpgradePanel(); // Show the upgrade panel
        HighlightTilesInRange(unit);

        // Remove any existing listeners and add a new one to the delegates
        sellButton.onClick.RemoveAllListeners();
        sellButton.onClick.AddListener(() => SellUnit(unit));

        DMGUpgrade.onClick.RemoveAllListeners();
        DMGUpgrade.onClick.AddListener(UpgradeOne);

        RangeUpgrade.onClick.RemoveAllListeners();
        RangeUpgrade.onClick.AddListener(UpgradeTwo);

        FRUpgrade.onClick.RemoveAllListeners();
        FRUpgrade.onClick.AddListener(UpgradeThree);

        UpdateUpgradeButtons(); // Update buttons based on the unit's current upgrade state
    }

    /// <summary>
    /// Each upgrade's level counts purchases and indexes its levels array of costs, so level equal
    /// to Length means maxed. Example: levels {50,100} at level 1 costs 100, at level 2 is maxed.
    /// </summary>
    void UpdateUpgradeButtons()
    {
        if (selectedUnit == null)
            return;
        // Get the current upgrade levels for the selected unit
        int upgradeOneLevel = selectedUnit.unitProperties.unit.upgradeOneLevel;
        int upgradeTwoLevel = selectedUnit.unitProperties.unit.upgradeTwoLevel;
        int upgradeThreeLevel = selectedUnit.unitProperties.unit.upgradeThreeLevel;

        // Define the maximum level for each upgrade (using the lengths of the levels arrays)
        int maxUpgradeOneLevel = selectedUnit.unitProperties.unit.upgrades[0].levels.Length;
        int maxUpgradeTwoLevel = selectedUnit.unitProperties.unit.upgrades[1].levels.Length;
        int maxUpgradeThreeLevel = selectedUnit.unitProperties.unit.upgrades[2].levels.Length;

        // Check if the current levels are below the max levels
        bool canUpgradeOne = upgradeOneLevel < maxUpgradeOneLevel;
        bool canUpgradeTwo = upgradeTwoLevel < maxUpgradeTwoLevel;
        bool canUpgradeThree = upgradeThreeLevel < maxUpgradeThreeLevel;

        // Enable or disable buttons based on the current level and maximum level
        DMGUpgrade.interactable = canUpgradeOne;
        // Label text is only set at max; nothing here restores it when the next unit selected can
        // still upgrade.
        if (!DMGUpgrade.interactable) {
            DMGUpgrade.GetComponentInChildren<Text>().text = "Max Damage";
        }
        RangeUpgrade.interactable = canUpgradeTwo;
        if(!RangeUpgrade.interactable) {
            RangeUpgrade.GetComponentInChildren<Text>().text = "Max Range";
        }

        FRUpgrade.interactable = canUpgradeThree;
        if(!FRUpgrade.interactable) {
            FRUpgrade.GetComponentInChildren<Text>().text = "Max Fire Rate";
        }

        // Update the upgrade cost display for each upgrade
        if (canUpgradeOne)
        {
            int upgradeCost = selectedUnit.unitProperties.unit.upgrades[0].levels[upgradeOneLevel];
            damageUpgradeCostText.text = $"Cost: ${upgradeCost}";
        }
        else
        {
            damageUpgradeCostText.text = "Max Damage Upgrade";
        }

        if (canUpgradeTwo)
        {
            int upgradeCost = selectedUnit.unitProperties.unit.upgrades[1].levels[upgradeTwoLevel];
            rangeUpgradeCostText.text = $"Cost: ${upgradeCost}";
        }
        else
        {
            rangeUpgradeCostText.text = "Max Range Upgrade";
        }

        if (canUpgradeThree)
        {
            int upgradeCost = selectedUnit.unitProperties.unit.upgrades[2].levels[upgradeThreeLevel];
            fireRateUpgradeCostText.text = $"Cost: ${upgradeCost}";
        }
        else
        {
            fireRateUpgradeCostText.text = "Max Fire Rate Upgrade";
        }
    }

    /// <summary>
    /// Tints every tile within the unit's range red; ClearHighlightedTiles undoes it by setting
    /// them back to white.
    /// </summary>
    public void HighlightTilesInRange(UnitObject unit)
    {
        float range = unit.unitProperties.unit.range;

        Vector2 unitPosition = unit.transform.position;

        // Use SpatialHashing to check within range
        tilesInRange = SpatialHashing.TilesInRange(unitPosition, range);

        // Check if the list is not null or empty
        if (tilesInRange == null || tilesInRange.Count == 0)
        {
            Debug.LogWarning("No tiles found within range for unit: " + unit.name);
            return; // Exit if no tiles are in range
        }

        // Loop through the found tiles and highlight those
        foreach (MapTileData tile in tilesInRange)
        {
            tile.spriteReference.color = Color.red; // Set color to highlight
        }
    }

   // Ensure that tiles are reset to their initial color when the unit is deselected or shop closed
    public void ClearHighlightedTiles()
    {
        // Scans every MapTileData in the scene on each call, so the cost grows with map size.
        MapTileData[] allTiles = GameObject.FindObjectsOfType<MapTileData>();
        foreach (MapTileData tile in allTiles)
        {
            tile.spriteReference.color = Color.white; // Reset the color of all tiles
        }
    }

    public void SellUnit(UnitObject unit)
    {
        if (unit != null)
        {
            unit.SellUnit(); // Call a method to sell the unit
            ClearHighlightedTiles();
            unitShopHandler.ShowUnitCardPanel(); // Close the upgrade panel

        }
    }

    private IEnumerator ShowNotEnoughMoneyMessage()
    {
        PopUp.text = "Not enough money to upgrade.";
        yield return new WaitForSeconds(2f);
        PopUp.text = "";
    }

    private void UpgradeOne()
    {
        // The upgrade value is read from CurrentlyHeldUnit while cost and level come from
        // selectedUnit; both must point at the same unit.
        UpgradeUnit(0, properties => properties.ApplyUpgradeOne(UnitHandler.CurrentlyHeldUnit.unitProperties.unit.upgrades[0].upgradeValue));
    }

    private void UpgradeTwo()
    {
        UpgradeUnit(1, properties => properties.ApplyUpgradeTwo(UnitHandler.CurrentlyHeldUnit.unitProperties.unit.upgrades[1].upgradeValue));
    }

    private void UpgradeThree()
    {
        UpgradeUnit(2, properties => properties.ApplyUpgradeThree(UnitHandler.CurrentlyHeldUnit.unitProperties.unit.upgrades[2].upgradeValue));
    }

    /// <summary>
    /// Index 0, 1 and 2 map to damage, range and fire rate. Order is check cost, take money, then
    /// apply, which raises the level, so a failed check changes nothing.
    /// </summary>
    private void UpgradeUnit(int upgradeIndex, System.Action<UnitProperties> applyUpgrade)
    {
        if (selectedUnit != null)
        {
            Upgrade upgrade = selectedUnit.unitProperties.unit.upgrades[upgradeIndex];
            // Retrieve the current upgrade level
            int upgradeLevel;
            switch (upgradeIndex)
            {
                case 0:
                    upgradeLevel = selectedUnit.unitProperties.unit.upgradeOneLevel;
                    break;
                case 1:
                    upgradeLevel = selectedUnit.unitProperties.unit.upgradeTwoLevel;
                    break;
                case 2:
                    upgradeLevel = selectedUnit.unitProperties.unit.upgradeThreeLevel;
                    break;
                default:
                    Debug.LogError("Invalid upgrade index");
                    return;
            }

            // Check if the current upgrade level is below the max level
            if (upgradeLevel < upgrade.levels.Length)
            {
                // Get the cost of the upgrade
                int upgradeCost = upgrade.levels[upgradeLevel];

                // Check if the player has enough money to upgrade
                if (CurrencyHandler.CurrentMoney >= upgradeCost)
                {
                    // Remove the upgrade cost from the player's money
                    CurrencyHandler.RemoveMoney(upgradeCost);

                    // Apply the upgrade, which also raises its level
                    applyUpgrade(selectedUnit.unitProperties);

                    // Update the upgrade buttons
                    UpdateUpgradeButtons();
                }
                else
                {
                    StartCoroutine(ShowNotEnoughMoneyMessage());
                }
            }
            else
            {
                Debug.Log("Max upgrade level reached for this upgrade type.");
            }
        }
    }
}
