/*
 * Adds splash damage to a ball. A hit on a live block damages that block, then every other live,
 * active block under GameMain.worldRoot._squareParent gets the same damage pair, the radius from
 * this ball's BigBallBodyData row and its distance from the ball. UpdateBigBallInfo reloads damage
 * and cost from that row at the saved big-ball level.
 */
using UnityEngine;

/// <summary>
/// 转生大球：撞到方块时对范围内的其他方块造成溅射伤害
/// </summary>
public class BigBallBody : BallBody
{
    protected override void OnCollisionEnter2D(Collision2D collision)
    {
        BlockBody hitBlock = collision.gameObject.GetComponent<BlockBody>();
        if (hitBlock == null || hitBlock._IsDie)
        {
            return;
        }
        hitBlock.HitCast(new object[] { _Damage, _DamageIndex });
        float radius = GameResInfo.instance.BigBallBodyData[_BallID].damageRadius;
        foreach (BlockBody block in GameMain.worldRoot._squareParent)
        {
            if (block != hitBlock && !block._IsDie && block.gameObject.activeInHierarchy)
            {
                block.TirggerCastAge(_Damage, _DamageIndex, radius, Vector2.Distance(transform.position, block.transform.position));
            }
        }
    }

    public void UpdateBigBallInfo()
    {
        BigBallBodyData data = GameResInfo.instance.BigBallBodyData[_BallID];
        SetLevelInfo(data.damage, data.damageindex, data.cost, data.costindex, UserData.instance.currentBigBallLevel[_BallID]);
    }
}
