/*
 * Callback contract that receives an amount and the Enemy it concerns.
 */
using UnityEngine;

public interface DamageCauseListener {
	
    void Signal(float amt, Enemy enemy);
}
