/*
 * Keeps a player's experience and six upgrade levels in PlayerPrefs, under keys that include the
 * stored player id, so changing id switches every value at once. Experience is a float whose
 * integer part is the battle rank. Rank earns upgrade points, each level costs a triangular number
 * of them, and GetFreePoints derives what remains. AddBattleExperience turns a battle result into
 * experience, boosted by the intelligence level.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    public const int MAX_LEVEL = 5;

    public const int UPGRADES_COUNT = 6;
    private const int MAX_POINTS = 90;
    private const int POINTS_PER_RANK = 3;
    private const int MAX_BATTLE_RANK = 98;
    private const string PLAYER_ID = "player.id";

    /// <summary>
    /// Each key getter rebuilds its name from the current id on every access.
    /// </summary>
    private static string EXP => string.Format("player.{0}.exp", id);
	private static string DAMAGE_LEVEL => string.Format("player.{0}.level.damage", id);
    private static string ARMOR_LEVEL => string.Format("player.{0}.level.armor", id);
    private static string AMMO_LEVEL => string.Format("player.{0}.level.ammo", id);
    private static string INCOME_LEVEL => string.Format("player.{0}.level.income", id);
    private static string RESOURCES_LEVEL => string.Format("player.{0}.level.resources", id);
    private static string INTELLIGENCE_LEVEL => string.Format("player.{0}.level.intelligence", id);

    public AnimationCurve experienceCurve;
    /// <summary>
    /// Indexed by intelligence level, capped at the last entry, so level 5 and above give +30%.
    /// </summary>
    public readonly float[] expBoostRates = { 0f, 0.1f, 0.15f, 0.2f, 0.25f, 0.3f };
    public float maxExpPerBattle = 10f;
    
    public static int damageLevel => PlayerPrefs.GetInt(DAMAGE_LEVEL, 0);
    public static int armorLevel => PlayerPrefs.GetInt(ARMOR_LEVEL, 0);
    public static int ammoLevel => PlayerPrefs.GetInt(AMMO_LEVEL, 0);
	public static int incomeLevel => PlayerPrefs.GetInt(INCOME_LEVEL, 0);
    public static int resourcesLevel => PlayerPrefs.GetInt(RESOURCES_LEVEL, 0);
    public static int intelligenceLevel => PlayerPrefs.GetInt(INTELLIGENCE_LEVEL, 0);

    public static int id {
        get => PlayerPrefs.GetInt(PLAYER_ID, 0);
        set => PlayerPrefs.SetInt(PLAYER_ID, value);
	}

    public static float exp {
        get => PlayerPrefs.GetFloat(EXP, 0f);
        set => PlayerPrefs.SetFloat(EXP, value);
	}

    /// <summary>
    /// Integer part of exp, capped at 98.
    /// </summary>
    public static int battleRank => Mathf.Min((int) exp, MAX_BATTLE_RANK);
    /// <summary>
    /// Three points per rank up to 90, so points stop growing at rank 30 even though rank continues
    /// to 98.
    /// </summary>
    public static int totalPoints => Mathf.Min(battleRank * POINTS_PER_RANK, MAX_POINTS);

    public static int totalLevel =>
        damageLevel + incomeLevel + armorLevel + ammoLevel + resourcesLevel + intelligenceLevel;

	/// <summary>
	/// Fractional part of exp, in [0, 1); once exp is clamped to 98 it stays 0.
	/// </summary>
	public float progress => exp - battleRank;

	/// <summary>
	/// Subtracts the cost of every current level from the earned points and floors the result at 0;
	/// e.g. rank 10 earns 30 points, and damage 3 plus armor 2 cost 6 + 3, leaving 21.
	/// </summary>
	public static int GetFreePoints() {
		int result = totalPoints;
		result -= GetPointsFromLevel(damageLevel);
		result -= GetPointsFromLevel(armorLevel);
		result -= GetPointsFromLevel(ammoLevel);
		result -= GetPointsFromLevel(incomeLevel);
		result -= GetPointsFromLevel(resourcesLevel);
		result -= GetPointsFromLevel(intelligenceLevel);
		return Mathf.Max(0, result);
	}

	/// <summary>
	/// Returns 0 + 1 + ... + level = level(level + 1) / 2; level 0 costs 0 and level 4 costs 10.
	/// </summary>
	private static int GetPointsFromLevel(int level) {
		int result = 0;
		for (int i = 0; i <= level; i++) {
			result += i;
		}
		return result;
	}

    [ContextMenu("Add Exp")]
    private void AddBattleExperience() {
        AddBattleExperience(0.25f);
    }

    /// <summary>
    /// With maxExpPerBattle 10, a curve value of 0.5 and intelligence 2, the value is 5 plus 15%,
    /// which is 5.75. The boosted value is returned even when the clamp to [0, 98] stores less.
    /// </summary>
    public float AddBattleExperience(float progerss) {
        float value = maxExpPerBattle * experienceCurve.Evaluate(progerss);
        value += value * expBoostRates[Mathf.Min(intelligenceLevel, expBoostRates.Length - 1)];
        exp = Mathf.Clamp(exp + value, 0f, MAX_BATTLE_RANK);
        return value;
	}

	/// <summary>
	/// Cost of the next level is level + 1 points, which matches the step in the triangular total,
	/// capped at MAX_LEVEL; the other getters below work the same way.
	/// </summary>
	public static int GetDamageUpgradePoints() {
		return Mathf.Min(damageLevel + 1, Player.MAX_LEVEL);
	}

	public static int GetArmorUpgradePoints() {
		return Mathf.Min(armorLevel + 1, Player.MAX_LEVEL);
	}
    
	public static int GetAmmoUpgradePoints() {
		return Mathf.Min(ammoLevel + 1, Player.MAX_LEVEL);
	}

	public static int GetIncomeUpgradePoints() {
		return Mathf.Min(incomeLevel + 1, Player.MAX_LEVEL);
	}

    public static int GetResourcesUpgradePoints() {
        return Mathf.Min(resourcesLevel + 1, Player.MAX_LEVEL);
    }

    public static int GetIntellegenceUpgradePoints() {
        return Mathf.Min(intelligenceLevel + 1, Player.MAX_LEVEL);
    }

    /// <summary>
    /// Adds value without checking MAX_LEVEL or free points; the other Upgrade methods do the same.
    /// </summary>
    public static void UpgradeDamageLevel(int value = 1) {
        PlayerPrefs.SetInt(DAMAGE_LEVEL, damageLevel + value);
    }

    public static void UpgradeArmorLevel(int value = 1) {
        PlayerPrefs.SetInt(ARMOR_LEVEL, armorLevel + value);
    }

    public static void UpgradeAmmoLevel(int value = 1) {
        PlayerPrefs.SetInt(AMMO_LEVEL, ammoLevel + value);
    }

    public static void UpgradeIncomeLevel(int value = 1) {
        PlayerPrefs.SetInt(INCOME_LEVEL, incomeLevel + value);
    }

    public static void UpgradeResourcesLevel(int value = 1) {
        PlayerPrefs.SetInt(RESOURCES_LEVEL, resourcesLevel + value);
    }

    public static void UpgradeIntelligenceLevel(int value = 1) {
        PlayerPrefs.SetInt(INTELLIGENCE_LEVEL, intelligenceLevel + value);
    }
}
