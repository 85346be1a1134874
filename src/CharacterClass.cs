/*
 * Implements the shared behaviour of a playable party member: it wraps a Movement component and a
 * child PlayerAttack, gates input through Blocked(), tracks health, hurt and invincibility timers,
 * and runs the hand-off when members swap or die. Awake creates the effect and listener lists and
 * initialises attack and movement, so it has to run before anything adds an effect or listener.
 * Each frame Update feeds movement state to the animators and fades alpha while invincible. It
 * also finishes a pending swap once SWITCH_OUT_TIME has passed, updates every effect, and then
 * applies the removals that RemovePlayerEffect queued. Subclasses supply GetCooldown and override
 * Special, EndSpecial, Blocked and EndActions for their own abilities.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CharacterClass : MonoBehaviour {
    /// <summary>
    /// Seconds after SwapFrom or Die sets switchTime before Update hands control to switchTarget
    /// while switching is still true.
    /// </summary>
    private const float SWITCH_OUT_TIME = 0.25f;
    private const float DEATH_TIME = 0.583f;
    [SerializeField] protected Movement move;
    public PlayerAttack attack;
    protected List<DamageCauseListener> damageCausedListeners;
    protected List<PlayerEffect> playerEffects;
    /// <summary>
    /// Effects queued by RemovePlayerEffect; they are detached only after the effect loop in
    /// Update, so playerEffects is never changed while it is being iterated.
    /// </summary>
    protected List<PlayerEffect> toRemove;
    public int baseDR;
    [HideInInspector] public Animator anim;
    protected CharacterClass switchTarget;
    protected bool switching = false;
    public GameStatsManager.flatDamageBonuses flatDamageType;
    public GameStatsManager.percentBonuses percentDamageType;
    public GameStatsManager.flatDefenseBonuses flatDefenseType;
    [SerializeField] Animator legs;
    protected bool blocked = false;
    [SerializeField] public int maxHealth;
    [SerializeField] public int health;

    public float damageValue;
    public DamageType damageType;
    public abstract float GetCooldown();

    public float cooldownDuration = 1f;
    private float switchTime = -100f;
    public float knockBackScale = 1f;
    public float hurtDuration = 0.5f, invinDuration = 1f;
    /// <summary>
    /// Timestamps of the last hit; the hurt and invincibility windows are measured from them
    /// against hurtDuration and invinDuration.
    /// </summary>
    protected float invinTime, hurtTime;
    protected SpriteRenderer sRenderer;
	public AudioClip hurtSound, deathSound;

    /// <summary>
    /// Attack scripts check this before enabling a hitbox or spawning a projectile, so an attack
    /// that began just before a lock or swap does nothing.
    /// </summary>
    public bool doNotAttack {
        get {
            return blocked || switching;
        }
    }
    /// <summary>
    /// The global health bonus is truncated to int before it is added, so a bonus of 2.9 adds 2.
    /// </summary>
    public int GetMaxHealth(){
        return maxHealth + (int) GameStatsManager.GetHealthBonus();
    }
    public Vector2 MaxSpeed {
        get {
            return move.maxSpeed;
        }
    }
    public Vector2 Speed {
        get {
            return move.Speed;
        }
    }

    public bool Submerged {
        get {
            return move.submerged;
        }
        set {
            move.submerged = value;
        }
    }
    public bool LockDirection {
        get {
            return move.lockDirection;
        }
        set {
            move.lockDirection = value;
        }
    }
    public float BaseDamage {
        get {
            return damageValue;
        }
    }
    public float DamageValue {
        get {
            // Both flat bonuses are added before the percentages are applied: damageValue 10,
            // class flat 2, global flat 1, class percent 20 and global percent 10 give (10+2+1) *
            // (1+0.2+0.1) = 16.9.
            float baseDamage = BaseDamage
                + GameStatsManager.getFlatDamage(flatDamageType)
                + GameStatsManager.getFlatDamage(GameStatsManager.flatDamageBonuses.all)
                ;
            float percent = 1 
                + (GameStatsManager.getPercentage(percentDamageType) / 100f) 
                + (GameStatsManager.getPercentage(GameStatsManager.percentBonuses.all) / 100f)
                ;
            return baseDamage * percent;
        }
    }
    public bool IsDead {
        get {
            return health <= 0;
        }
    }
    public bool IsGrounded {
        get {
            return move.isGrounded;
        }
    }
    public Color PlayerColor {
        get {
            return sRenderer.color;
        }
        set {
            sRenderer.color = value;
        }
    }

    public virtual int DamageReduction() {
        // Each defence bonus is truncated to int on its own before baseDR is added, so two bonuses
        // of 1.5 add 2 rather than 3.
        return (int) GameStatsManager.getFlatDefense(flatDefenseType)
        + (int) GameStatsManager.getFlatDefense(GameStatsManager.flatDefenseBonuses.allDR)
        + baseDR;
    }

    #region Attack Triggers

    public void AddDamageCausedListener(DamageCauseListener listener) {
        damageCausedListeners.Add(listener);
    }
    public bool RemoveDamageCausedListener(DamageCauseListener listener) {
        return damageCausedListeners.Remove(listener);
    }

    public void AddPlayerEffects(List<PlayerEffect> effects) {
        foreach (PlayerEffect effect in effects) {
            AddPlayerEffect(effect);
        }
    }
    public void AddPlayerEffect(PlayerEffect effect) {
        playerEffects.Add(effect);
        effect.AttachEffect(this);
    }
    /// <summary>
    /// Removal is deferred to the end of Update; the return value only reports whether the effect
    /// was attached.
    /// </summary>
    public bool RemovePlayerEffect(PlayerEffect effect) {
        if (playerEffects.Contains(effect)) {
            toRemove.Add(effect);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Detaches the effect from this character before dropping it from the list.
    /// </summary>
    private void CompleteRemove(PlayerEffect effect) {
        effect.RemoveEffect();
        playerEffects.Remove(effect);
    }

    #endregion Attack Triggers

    #region Unity Scripts

    public virtual void Awake() {
        damageCausedListeners = new List<DamageCauseListener>();
        playerEffects = new List<PlayerEffect>();
        toRemove = new List<PlayerEffect>();
        // The attack is looked up on child objects and initialised with this owner; a character
        // without one keeps attack null, and Attack() checks for that.
        attack = GetComponentInChildren<PlayerAttack>();
        if (attack) {
            attack.Init(this);
        }
        anim = GetComponent<Animator>();
        sRenderer = GetComponent<SpriteRenderer>();
        move.Init(gameObject);
    }

    /// <summary>
    /// Backdates both timers so that neither window is active at spawn: at Time.time 3 with
    /// invinDuration 1, invinTime becomes 1, and 3 - 1 = 2 &gt; 1 means not invincible.
    /// </summary>
    void Start() {
        hurtTime = Time.time - hurtDuration;
        invinTime = Time.time - invinDuration * 2f;
    }

    public void Move(float XIn) {
        // While blocked the character is still sent a zero input, so movement receives a stop
        // instead of keeping its last value.
        if (!Blocked()) {
            move.Move(XIn);
        } else {
            move.Move(0f);
        }
    }

    public void StartJump() {
        if (!Blocked()) {
            move.StartJump();
        }
    }

    public void EndJump(bool stopper = false) {
        if (!Blocked()) {
            move.EndJump(stopper);
        }
    }

    public float Direction {
        get {
            return move.Direction;
        }
    }

    public virtual void Update() {
        anim.SetFloat("XSpeed", Mathf.Abs(move.Speed.x));
        anim.SetFloat("YSpeed", move.Speed.y);
        anim.SetBool("Grounded", move.isGrounded);

        // The optional legs animator gets the same parameters so that it stays in step with the
        // body.
        if (legs) {
            legs.SetFloat("XSpeed", Mathf.Abs(move.Speed.x));
            legs.SetFloat("YSpeed", move.Speed.y);
            legs.SetBool("Grounded", move.isGrounded);
        }

        // Alpha 0.5 marks the invincibility window and 1 is restored once it has passed.
        if (Time.time - invinTime > invinDuration) {
            Color a = PlayerColor;
            a.a = 1f;
            PlayerColor = a;
        } else {
            Color a = PlayerColor;
            a.a = 0.5f;
            PlayerColor = a;
        }

        // Completes a swap started by SwapFrom: the target takes over through SwapTo, which clears
        // switching only on that target.
        if (switching && Time.time - switchTime >= SWITCH_OUT_TIME) {
            if (switchTarget) {
                switchTarget.SwapTo(this);
            }
        }

        foreach (PlayerEffect e in playerEffects) {
            e.Update();
        }
        // Queued removals run after all updates, so an effect removed during this frame still got
        // its update.
        foreach (PlayerEffect e in toRemove){
            CompleteRemove(e);
        }
        toRemove.Clear();
    }

    /// <summary>
    /// Ends the death sequence; with a successor from PartyManager.Die, this object is disabled but
    /// left active (dead = true), the successor is swapped in and made invincible for 2 seconds,
    /// otherwise the whole party dies.
    /// </summary>
    public void EndDeath() {
        EndActions();
        if (switchTarget) {
            enabled = false;
            switchTarget.SwapTo(this, true);
            switchTarget.Invicible(2f);
        } else {
            PartyManager.PartyDeath();
        }
    }

    public void OnDrawGizmos() {
        move.OnDrawGizmos();
    }

    #endregion Unity Scripts

    #region Interactions

    // Damageable

    public int GetHealth() {
        return health;
    }
    public void SetHealth(int hp) {
        // Clamps to 0..GetMaxHealth(), so values that are too large or negative are never stored.
        health = Mathf.Clamp(hp, 0, GetMaxHealth());
    }
    public virtual bool Hit(DamageSource source = null) {
        // Only reports whether a hit would land now, that is outside the invincibility window; it
        // changes no state.
        return Time.time - invinTime > invinDuration;
    }

    public virtual void EndActions() {
        attack.EndAttack();
    }

    public virtual bool Damage(DamageSource source) {
        // Damage is ignored entirely inside the invincibility window, and the source decides the
        // amount through DamagePlayer.
        if (Time.time - invinTime > invinDuration) {
            int damagePlayer = source.DamagePlayer(this);
            if (damagePlayer > 0f) {
                // Any positive hit cancels current actions and restarts both the hurt window
                // (input blocked) and the invincibility window.
                EndActions();
                hurtTime = Time.time;
                invinTime = Time.time;
                health -= damagePlayer;
                health = Mathf.Clamp(health, 0, GetMaxHealth());

                // Example: health 5 and damage 7 give -2, clamped to 0, which plays the death
                // sound and calls Die; health 5 and damage 3 leave 2 and play the hurt sound.
                if (health < 1) {
					SoundManager.PlaySound(deathSound);
                    Die();
                } else {
					SoundManager.PlaySound(hurtSound);
                }
                // True only when damage was actually applied; a zero or negative amount from the
                // source returns false and leaves the timers untouched.
                return true;
            }
        }
        return false;
    }

    public void Die() {
        EndActions();
        // Blocks input and cancels any pending swap; disabling the collider keeps further hits
        // away during the death animation.
        blocked = true;
        switching = false;
        GetComponent<BoxCollider2D>().enabled = false;
        switchTime = Time.time;
        anim.Play("Death");
        // The successor returned here is used later by EndDeath; if it is null, EndDeath triggers
        // a party death instead.
        switchTarget = PartyManager.Die();
    }

    // Attack Class
    public virtual bool Attack() {
        // Short-circuits so that a null attack is never called and a blocked character never
        // starts an attack.
        return !Blocked() && attack && attack.Attack();
    }

    public virtual bool Blocked() {
        // Blocked either by an explicit lock or within hurtDuration of the last hit: with
        // hurtDuration 0.5, input is ignored for half a second after damage.
        if (blocked || Time.time - hurtTime < hurtDuration) {
            return true;
        }
        return false;
    }

    public int Heal(int amount) {
        health += amount;
        health = Mathf.Clamp(health, 0, GetMaxHealth());
        return health;
    }

    public virtual bool Special() {
        return false;
    }

    public virtual bool EndSpecial() {
        return false;
    }

    public virtual void OnDamageEnemy(float caused, Enemy enemy) {
        // Listeners are signalled only for positive damage, so misses and fully resisted hits
        // trigger nothing.
        if (caused > 0) {
            foreach (DamageCauseListener d in damageCausedListeners) {
                d.Signal(caused, enemy);
            }
        }
    }

    public void LockMovement() {
        // Stops movement and hands it to an external override; UnlockMovement reverses both flags
        // but leaves the hurt timer alone.
        move.Stop();
        move.isOverriding = true;
        blocked = true;
    }
    public void UnlockMovement() {
        move.isOverriding = false;
        blocked = false;
    }

    public void ApplySlow(float scale) {
        move.ApplySlow(scale);
    }
    public void RemoveSlow() {
        move.RemoveSlow();
    }
    public void ApplySlipperiness(float scale) {
        move.ApplySlipperiness(scale);
    }
    public void RemoveSlipperiness() {
        move.RemoveSlipperiness();
    }

    #endregion Interactions

    #region SwapCharacters

    public virtual bool SwapFrom(CharacterClass newChar) {
        // A swap can start only once at a time and not while blocked, hurt or dead; it returns
        // false otherwise, so the caller knows the swap was refused.
        if (!switching && !Blocked()) {
            switching = true;
            switchTime = Time.time;
            anim.Play("SwitchOut");
            switchTarget = newChar;
            EndActions();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Runs on the incoming member: it takes the outgoing member's position and movement state and
    /// becomes the camera target; the outgoing object is deactivated only on a normal swap and
    /// stays active after a death.
    /// </summary>
    void SwapTo(CharacterClass old, bool dead = false) {
        old.EndActions();
        gameObject.SetActive(true);
        transform.position = old.transform.position;
        move.Sync(old.move);
        PartyManager.CompleteSwap();
        anim.Play("SwitchIn");
        if (!dead) {
            old.gameObject.SetActive(false);
        }
        CameraControl.SetTarget(this.transform);
        switching = false;
    }

    #endregion SwapCharacters

    #region Sub Classes

    public void Invicible(float duration) {
        // Moves invinTime into the future so that the window ends duration seconds from now: at t
        // = 10 with duration 2 and invinDuration 1, invinTime = 11 and the character is invincible
        // until t > 12.
        invinTime = Time.time + (duration - invinDuration);
    }
    public virtual void Signal() {

    }
    public virtual void KnockBack(float direction, float scale = 1f) {
        // Passes a knockback duration of hurtDuration * scale * knockBackScale and a strength of
        // scale * knockBackScale, so knockBackScale stretches both.
        move.KnockBack(direction,
            (hurtDuration * scale) * knockBackScale,
            scale * knockBackScale);
    }

    #endregion Sub Classes
    
}
