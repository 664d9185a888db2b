// The game's balance data. Per upgradable item, arrays of 15 steps (3 main levels of 5; index
// level * 5 + progress); prices[0] buys the base level, prices[n] the step n. Stats and prices rise
// step by step; torque rises faster than the weights, so speed (torque - weight) stays >= 100 when
// the engines keep up. Credits are counted in coins of coinValue.
public static class PlayerData
{
	// Weapons (damage per shot, weight, price)
	public static int[] MinigunDmg = rise(6, 1, 15);
	public static int[] MinigunWeight = rise(30, 5, 15);
	public static int[] MinigunPrices = rise(500, 250, 15);

	public static int[] PlasmaDmg = rise(12, 2, 15);
	public static int[] PlasmaWeight = rise(30, 5, 15);
	public static int[] PlasmaPrices = rise(500, 250, 15);

	public static int[] LaserDmg = rise(10, 2, 15);
	public static int[] LaserWeight = rise(30, 5, 15);
	public static int[] LaserPrices = rise(500, 250, 15);

	public static int[] RocketDmg = rise(40, 8, 15);
	public static int[] RocketWeight = rise(30, 5, 15);
	public static int[] RocketPrices = rise(800, 300, 15);

	// Shields (shield points, weight, price)
	public static int[] ShieldEngineDefense = rise(30, 10, 15);
	public static int[] ShieldEngineWeight = rise(30, 5, 15);
	public static int[] ShieldEnginePrices = rise(400, 250, 15);

	public static int[] ShieldTopDefense = rise(30, 10, 15);
	public static int[] ShieldTopWeight = rise(30, 5, 15);
	public static int[] ShieldTopPrices = rise(400, 250, 15);

	public static int[] ShieldFrontDefense = rise(30, 10, 15);
	public static int[] ShieldFrontWeight = rise(30, 5, 15);
	public static int[] ShieldFrontPrices = rise(400, 250, 15);

	// Armor (health points, weight, price)
	public static int[] ArmorCockpitDefense = rise(50, 10, 15);
	public static int[] ArmorCockpitWeight = rise(30, 5, 15);
	public static int[] ArmorCockpitPrices = rise(400, 250, 15);

	public static int[] ArmorWingsDefense = rise(50, 10, 15);
	public static int[] ArmorWingsWeight = rise(30, 5, 15);
	public static int[] ArmorWingsPrices = rise(400, 250, 15);

	public static int[] ArmorEngineDefense = rise(50, 10, 15);
	public static int[] ArmorEngineWeight = rise(30, 5, 15);
	public static int[] ArmorEnginePrices = rise(400, 250, 15);

	// Engines (torque, weight, price); the base level comes with the ship
	public static int[] EnginesTorque = rise(600, 40, 15);
	public static int[] EnginesWeight = rise(50, 5, 15);
	public static int[] EnginesPrices = rise(600, 300, 15);

	// Magnet: 5 steps of one level
	public static int[] MagnetStrength = rise(1, 1, 5);
	public static int[] MagnetPrices = rise(300, 300, 5);

	// Premium items (bought in the store; the price in credits is never asked)
	public static int[] CoinDoublerStrength = { 2 };
	public static int[] CoinDoublerPrices = { 0 };
	public static int[] SkinPrices = { 0 };

	// Credits
	public static int coinValue = 5;
	public static int bigCoinValue = 5;
	public static int creditsRandomInterval = 20;
	public static int scoutCredits = 20;
	public static int fighterCredits = 30;
	public static int interceptorCredits = 40;
	public static int missileCruiserCredits = 60;
	public static int buildingCredits = 50;
	public static float bonusCreditsValue = 100f;

	// Scaling with the level: from level *ScaleStart on, +*ScalePercentage % per level
	public static int healthScaleStart = 2;
	public static float healthScalePercentage = 10f;
	public static int damageScaleStart = 2;
	public static float damageScalePercentage = 10f;
	public static int coinScaleStart = 2;
	public static float coinScalePercentage = 10f;

	// Enemies and structures (health points)
	public static int scoutHP = 40;
	public static int fighterHP = 80;
	public static int interceptorHP = 60;
	public static int missileCruiserHP = 200;
	public static int mineCruiserHP = 250;
	public static int BurstHP = 800;
	public static int bossCenterHP1 = 3000;
	public static int bossCenterHP2 = 2000;
	public static int bossFlamethroverHP = 1000;
	public static int bossSideCannonHP = 1000;
	public static int bossBurstCannonHP = 1500;

	// Collisions and the player's regeneration
	public static float playerCollisionDmg = 50f;
	public static float generalCollisionDmg = 50f;
	public static float asteroidCollisionDmg = 30f;
	public static float shieldRegen = 10f;
	public static float bonusHealthRegen = 20f;

	private static int[] rise(int first, int step, int count)
	{
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = first + step * i;
		}
		return values;
	}
}
