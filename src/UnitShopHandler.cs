/*
 * Builds the shop on Awake by creating one card for each UnitData in Units under the panel
 * container and handing each card its data. The two Show methods switch between the card panel and
 * the upgrade panel, so one is active and the other hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitShopHandler : MonoBehaviour
{
    public GameObject UnitCardPrefab;
    public RectTransform PanelContainer;
    public List<UnitData> Units;

    public static List<UnitCard> UnitsInShop;
    public List<GameObject> ShopPlatforms;

    public GameObject UnitCardPanel;
    public GameObject UpgradePanel;

    void Awake()
    {
        PopulateShop();


    }

    private void PopulateShop()
    {
        foreach (var unit in Units)
        {
            // Passing the container as parent places each card inside that panel's layout.
            GameObject currentunitcard = Instantiate(UnitCardPrefab, PanelContainer);
            UnitCard unitCard = currentunitcard.GetComponent<UnitCard>();

            unitCard.SetupUnitCard(unit);
            
        }
    }

    public void ShowUnitCardPanel()
    {

        UnitCardPanel.SetActive(true);
        UpgradePanel.SetActive(false);
    }
    public void ShowUpgradePanel()
    {
        UnitCardPanel.SetActive(false);
        UpgradePanel.SetActive(true);
    }
}
