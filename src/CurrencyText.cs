/*
 * Keeps a global money total that starts at 500 and is changed only through AddMoney and
 * RemoveMoney, each of which fires the updateMoney delegate afterwards. CurrencyText subscribes to
 * that delegate in Awake and unsubscribes in OnDestroy, so its TextMeshPro label is rewritten
 * after every change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class CurrencyHandler
{
    public delegate void UpdateMoney();
    public static UpdateMoney updateMoney;
    
    public static float CurrentMoney
    {
        get
        {
            return _CurrentMoney;
        }
    }

    public static void RemoveMoney(float moneyToRemove)
    {
        _CurrentMoney -= moneyToRemove;
        updateMoney();
    }
    
    public static void AddMoney(float moneyToAdd)
    {
        _CurrentMoney += moneyToAdd;
        updateMoney();
    }
    
    public static float _CurrentMoney = 500f;
}

public class CurrencyText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI currencyTXT;
    
    private void Awake()
    {
        CurrencyHandler.updateMoney += UpdateCurrency;
        // Called once right after subscribing so the label shows the current total before any
        // change happens.
        UpdateCurrency();
    }

    private void OnDestroy()
    {
        CurrencyHandler.updateMoney -= UpdateCurrency;
    }

    public void UpdateCurrency()
    {
        // Appends the float's default string form, so 500 shows as "$500" and 12.5 as "$12.5".
        currencyTXT.text = "$" + CurrencyHandler.CurrentMoney;
    }
}
