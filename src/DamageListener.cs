/*
 * Callback contract that is notified with the Enemy an event concerns.
 */
using UnityEngine;

public interface DamageListener {
	
    void Signal(Enemy enemy);
}
