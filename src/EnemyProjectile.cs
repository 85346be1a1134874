/// <summary>
/// An enemy's shot: a BossProjectile that EnemyRanged fires the way its owner faces. HighShot,
/// LowShot and IcyWind override DamagePlayer.
/// </summary>
public class EnemyProjectile : BossProjectile {
}
