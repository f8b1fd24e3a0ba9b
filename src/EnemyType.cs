/// <summary>
/// A new Enemy is normal; elites are rolled at spawn and bosses are set on the prefab.
/// </summary>
public enum EnemyType { normal, elite, boss }
