using UnityEngine;

/// <summary>
/// Monster grid.
/// </summary>
public class MonsterGrid : EduUtils.GameUtil.GridRepGenereic<EnemyCell, MonsterGridArray>
{
}
