/*
 * Base behaviour for a placed unit. On Awake it clones its data's property asset, resets the
 * upgrades for its type, and hooks into input and wave events until it is destroyed. Upgrade calls
 * go through the property asset's level checks and raise the hold event again so listeners refresh
 * for this unit. Selling refunds half the base cost, or 80% for the regen variant, plus half the
 * price of each path's current level. It then clears the parent tile and destroys the object.
 * Subclasses fill in the empty selection and wave hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class UnitObject : MonoBehaviour
{
    public enum UnitType
    {
        Francis,
        Spreader,
        Franny,
        Pinnybogs,
        Jimbo, 
        Kirk
    }

    public UnitType unitType;
    public UnitProperties unitProperties;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// When the unit is unselected, only the tiles here that are still empty get the unselected
    /// sprite back, so occupied tiles keep their look.
    /// </summary>
    public List<MapTileData> unitsInRange = new List<MapTileData>();
    
    public enum EnemyTarget
    {
        NEAREST,
        FIRST,
        STRONGEST,
    }
    public EnemyTarget enemyTarget;
    [HideInInspector]
    public int targetNumber;
   

    public float yOffset;
    /// <summary>
    /// AllyBoost reads these from the ally passed in and adds them onto this unit's current stats.
    /// </summary>
    public float baseRange , baseShotSpeed , baseDamage ,baseFireRate ;

    public UnitData unitData;

    private void Awake()
    {
        // Without unitData, the serialized unitProperties stays as assigned and is neither cloned
        // nor reset.
        if (unitData != null)
        {

            // Instantiate makes a per-unit copy, so upgrades do not change the asset that the data
            // shares with other units.
            unitProperties = UnitProperties.Instantiate(unitData.unitProperties);
            unitType = unitData.unitType;
            // Resetting rebuilds the upgrade list for this type, which SellUnit later reads at
            // indexes 0 to 2.
            unitProperties.ResetProperties(unitType);

        }


        InputHandler.HandleSelectedUnit += UnitSelected; // Subscribe to the unit selection event
        InputHandler.CancelSelection += UnitUnselected; // Subscribe to the unit deselection event
        InputHandler.CancelHeldSelection += UnitUnselected; // Subscribe to the unit deselection event
        InputHandler.HandleReset += RemoveUnit; // Subscribe to the reset event
        WaveHandler.updateWave += WaveStart; // Subscribe to the wave start event
        WaveGeneration.waveClear += WaveEnd; // Subscribe to the wave end event
        spriteRenderer.sortingOrder = 10;
    }

    void OnDestroy()
    {
        // The static events hold references to this instance, so without these removals a
        // destroyed unit would still receive callbacks.
        InputHandler.HandleSelectedUnit -= UnitSelected; // Unsubscribe from the unit selection event
        InputHandler.CancelSelection -= UnitUnselected; // Unsubscribe from the unit deselection event
        InputHandler.CancelHeldSelection -= UnitUnselected; // Unsubscribe from the unit deselection event
        WaveHandler.updateWave -= WaveStart; // Unsubscribe from the wave start event
        WaveGeneration.waveClear -= WaveEnd; // Unsubscribe from the wave end event
        InputHandler.HandleReset -= RemoveUnit; // Unsubscribe from the reset event
    }

    void RemoveUnit()
    {
        // Fired on the reset event; OnDestroy then takes care of unsubscribing.
        Destroy(gameObject);
    }

    public virtual void UnitSelected(UnitObject u)
    {

    }

    public virtual void UnitUnselected()
    {
        foreach (var tile in unitsInRange)
        {

            if (tile.tileType == MapTileData.TileType.EMPTY)
            {
                tile.spriteReference.sprite = InputHandler.instance.unselectedTile;
            }

        }
    }
    public virtual void WaveStart()
    {

    }
    public virtual void WaveEnd()
    {

    }
    /// <summary>
    /// Each call adds the ally's base stats again, so calls stack: an ally with baseDamage 2 lifts
    /// damage from 10 to 12, and a second call lifts it to 14.
    /// </summary>
    public virtual void AllyBoost(UnitObject boostedAlly)
    {
        unitProperties.unit.damage += boostedAlly.baseDamage;
        unitProperties.unit.range += boostedAlly.baseRange;
        unitProperties.unit.fireRate += boostedAlly.baseFireRate;
        
        
    }


    public virtual void UpgradeOne(float upgradeToIncrease)
    {

        // The cap is checked here and again inside ApplyUpgradeOne. At the cap nothing changes and
        // no event is raised.
        if (unitProperties.CanUpgradeOne())
        {
            unitProperties.ApplyUpgradeOne(upgradeToIncrease);
            // Raising the hold event with this unit lets listeners refresh; UnitHandler accepts it
            // again when this is already the held unit.
            InputHandler.InvokeHandleHoldUnit(this);
        }


    }
    public virtual void UpgradeTwo(float upgradeToIncrease)
    {
        
        if (unitProperties.CanUpgradeTwo())
        {

            unitProperties.ApplyUpgradeTwo(upgradeToIncrease);
            InputHandler.InvokeHandleHoldUnit(this);

        }
    }
    public virtual void UpgradeThree(float upgradeToIncrease)
    {

        if (unitProperties.CanUpgradeThree())
        {

            unitProperties.ApplyUpgradeThree(upgradeToIncrease);
            InputHandler.InvokeHandleHoldUnit(this);

        }


    }

    public virtual void SellUnit()
    {
        // Without unitData or unitProperties, nothing happens: no refund and no destruction.
        if (unitData != null && unitProperties != null)
        {

            // Example: cost 200 gives 100 here, and upgrade one at level 2 with prices
            // {100,200,300} adds 200 × 0.5 = 100, for a refund of 200.
            float sellValue = unitData.cost * 0.5f;
            float refundAmount = 0f;

            // Add refunds based on the unit's upgrade levels
            try
            {
                // If the upgrade list has fewer than three entries, as Franny's empty list does,
                // indexing throws. The catch keeps whatever was summed so far, and the sale still
                // goes ahead.
                int[] levelArr = unitProperties.unit.upgrades[0].levels;
                int levelOne = unitProperties.unit.upgradeOneLevel;

                // Level 0 means nothing was bought, and levels past the price array are skipped
                // rather than indexed.
                if (levelOne > 0 && levelOne <= levelArr.Length)
                {
                    refundAmount += (levelArr[levelOne - 1] * 0.5f);
                }
                levelArr = unitProperties.unit.upgrades[1].levels;
                int levelTwo = unitProperties.unit.upgradeTwoLevel;

                if (levelTwo > 0 && levelTwo <= levelArr.Length)
                {
                    refundAmount += (levelArr[levelTwo - 1] * 0.5f);
                }
                levelArr = unitProperties.unit.upgrades[2].levels;
                int levelThree = unitProperties.unit.upgradeThreeLevel;

                if (levelThree > 0 && levelThree <= levelArr.Length)
                {
                    refundAmount += (levelArr[levelThree - 1] * 0.5f);
                }

            }
            catch (Exception ex)
            {
                Debug.LogError("Error calculating upgrade refund: " + ex.Message);
            }

            // Refund money to the player
            CurrencyHandler.AddMoney(sellValue + refundAmount);

            // Remove the unit from the tile
            MapTileData tile = GetComponentInParent<MapTileData>();
            // A unit whose parents hold no MapTileData is still refunded and destroyed.
            if (tile != null)
            {
                tile.RemoveUnit();
            }

            // Destroy the unit object
            Destroy(gameObject);
        }
    }

    public virtual void ExtraPoppingMoney(float moneyPerPop)
    {
        // Adds to the per-unit money total, which ResetProperties sets back to 0.
        unitProperties.unit.money += moneyPerPop;
    }
    

    public virtual void SellUnitToRegen()
    {
        if (unitData != null && unitProperties != null)
        {

            // Matches SellUnit except the base part is 80% of cost: cost 200 gives 160 before
            // upgrade refunds.
            float sellValue = unitData.cost * 0.8f;
            float refundAmount = 0f;

            // Add refunds based on the unit's upgrade levels
            try
            {
                int[] levelArr = unitProperties.unit.upgrades[0].levels;

                int levelOne = unitProperties.unit.upgradeOneLevel;

                if (levelOne > 0 && levelOne <= levelArr.Length)
                {
                    refundAmount += (levelArr[levelOne - 1] * 0.5f);
                }
                 levelArr = unitProperties.unit.upgrades[1].levels;

                int levelTwo = unitProperties.unit.upgradeTwoLevel;

                if (levelTwo > 0 && levelTwo <= levelArr.Length)
                {
                    refundAmount += (levelArr[levelTwo - 1] * 0.5f);
                }
                 levelArr = unitProperties.unit.upgrades[2].levels;

                int levelThree = unitProperties.unit.upgradeThreeLevel;

                if (levelThree > 0 && levelThree <= levelArr.Length)
                {
                    refundAmount += (levelArr[levelThree - 1] * 0.5f);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error calculating upgrade refund: " + ex.Message);
            }

            // Refund money to the player


            CurrencyHandler.AddMoney(sellValue + refundAmount);


            // Remove the unit from the tile
            MapTileData tile = GetComponentInParent<MapTileData>();
            if (tile != null)
            {
                tile.RemoveUnit();
            }

            // Destroy the unit object
            Destroy(gameObject);
        }
    }

    
}
