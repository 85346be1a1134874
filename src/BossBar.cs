/*
 * Mirrors a boss's health on a child slider: Setup sets the maximum and the starting value, and
 * every frame after that copies the current health.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossBar : MonoBehaviour {
    private Boss boss;
    private Slider slider;

    private void Awake()
    {
        slider = this.GetComponentInChildren<Slider>();
    }

    public void Setup(Boss _enemy)
    {
        boss = _enemy;
        slider.maxValue = boss.maxHealth;
        slider.value = boss.health;
    }

    private void Update()
    {
        slider.value = boss.health;
    }
}
