using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;


public class UnitCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image unitIcon; // Icon representing the unit
    public Text unitCostText; // Text displaying the cost of the unit
    public Button selectButton; // Button to select this unit
    private UnitData unitData; // Store the unit data
    public TextMeshProUGUI unitDescriptionText; // Text displaying the unit description
    public GameObject CanvasHolder;

    /// <summary>
    /// Adds a listener on every call; setting up the same card twice makes one click select twice.
    /// </summary>
    public void SetupUnitCard(UnitData data){
        unitData = data;
        unitIcon.sprite = data.unitIcon;
        unitCostText.text = data.cost.ToString();
        selectButton.onClick.AddListener(OnCardClicked);
        CanvasHolder.SetActive(false);
        // Hides the description popup and moves it beside the card until the pointer enters.
        CanvasHolder.GetComponent<Transform>().localPosition = new Vector3(10, 10, 0);
    }

    void OnCardClicked(){
        // Handle Unit Selection
        Debug.Log("Selected unit: " + unitData.unitName);

        // Call the InputHandler to set the selected unit
        InputHandler.InvokeHandleSelectedUnit(unitData.unitPrefab);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
       // to show the pop up
        unitDescriptionText.text = unitData.description;
        CanvasHolder.SetActive(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        CanvasHolder.SetActive(false);
    }
}
