/*
 * Holds a global health value that starts at 100 out of a maximum of 100 and is lowered through
 * RemoveHealth, which then fires updateHealth. HealthText subscribes in Awake, unsubscribes in
 * OnDestroy, and shows the value as a whole number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class HealthHandler
{
    public delegate void UpdateHealth();
    public static UpdateHealth updateHealth;
    
    public static float CurrentHealth
    {
        get
        {
            return _CurrentHealth;
        }
    }
    
    public static float HealthPercentage
    {
        get
        {
            // Current over maximum, so 25 health gives 0.25; the value is not clamped and goes
            // below zero once damage passes the current health.
            return (_CurrentHealth / _MaxHealth);
        }
    }
    
    public static void RemoveHealth(float damageTaken)
    {
        _CurrentHealth -= damageTaken;
        // The null-conditional call means damage can be taken while no label is listening.
        updateHealth?.Invoke();
    }
    
    public static float _CurrentHealth = 100f;
    private static float _MaxHealth = 100f;
}

public class HealthText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI healthTXT;
    
    private void Awake()
    {
        HealthHandler.updateHealth += UpdateHealth;
        UpdateHealth();
    }

    private void OnDestroy()
    {
        HealthHandler.updateHealth -= UpdateHealth;
    }

    public void UpdateHealth()
    {
        // The int cast truncates toward zero, so 99.7 shows as "99" and -0.5 as "0".
        healthTXT.text = ((int)HealthHandler.CurrentHealth).ToString();
    }
}
