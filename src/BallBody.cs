/*
 * A ball is sent off at speed _Force in a random direction in Start, and each collision with a
 * live block passes it the ball's damage. UpdateBallInfo reads the ball's row from GameResInfo and
 * its level from UserData, so both instances must exist first. Damage and cost are kept as
 * value/index pairs (_Damage with _DamageIndex, _Cost with _CostIndex) built through MathfExpand.
 */
using UnityEngine;

/// <summary>
/// 弹跳的球：撞到方块造成伤害
/// </summary>
public class BallBody : MonoBehaviour
{
    public SpriteRenderer _Sprite;
    public Rigidbody2D _RigidBody;
    public CircleCollider2D _CCollider;
    public int _BallID;
    public float _Force;
    public float _Damage;
    public int _DamageIndex;
    public float _Cost;
    public int _CostIndex;
    // 新游戏时缩小消失
    public bool m_NewGameEffect;

    protected void Start()
    {
        // A uniform angle gives a unit direction, so the speed is exactly _Force: with _Force 3
        // the ball starts at speed 3 whatever the angle.
        float angle = Random.Range(0f, Mathf.PI * 2);
        _RigidBody.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * _Force;
    }

    protected void Update()
    {
        if (m_NewGameEffect)
        {
            // Each frame the scale moves toward zero by deltaTime×10 of the gap. At 60 frames a
            // second that is about 1/6 a frame, so a ball of scale 1 drops below 0.05 after about
            // 17 frames and is then destroyed.
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 10);
            if (transform.localScale.x < 0.05f)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// 保持方向，速度为_Force
    /// </summary>
    public void AutoSetVelocity()
    {
        // Only the speed is reset. A ball with zero velocity has no direction to keep, so it stays
        // at rest.
        _RigidBody.velocity = _RigidBody.velocity.normalized * _Force;
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        BlockBody block = collision.gameObject.GetComponent<BlockBody>();
        // Dead blocks are skipped, so hits on a dying block deal no damage.
        if (block != null && !block._IsDie)
        {
            block.HitCast(new object[] { _Damage, _DamageIndex });
        }
    }

    public void UpdateBallInfo()
    {
        BallBodyData data = GameResInfo.instance.BallBodyData[_BallID];
        SetLevelInfo(data.damage, data.damageindex, data.cost, data.costindex, UserData.instance.currentBallLevel[_BallID]);
    }

    /// <summary>
    /// 与点击升级相同：40级前伤害 = 基础 × 等级，之后每级 × 1.1；花费每级 × 1.15
    /// </summary>
    protected void SetLevelInfo(float damage, int damageIndex, float cost, int costIndex, int level)
    {
        // Below level 40 the damage is linear. At level 45 it is base×40, and then the loop
        // applies ×1.1 five times (i = 41 to 45).
        _Damage = MathfExpand.AsForFloat(damage * Mathf.Min(level, 40), damageIndex);
        _DamageIndex = MathfExpand.MathfForIndex;
        _Cost = cost;
        _CostIndex = costIndex;
        // The loop starts at 2, so level 1 keeps the base cost, and level L applies ×1.15 L−1
        // times.
        for (int i = 2; i <= level; i++)
        {
            if (i > 40)
            {
                _Damage = MathfExpand.AsForFloat(_Damage * 1.1f, _DamageIndex);
                _DamageIndex = MathfExpand.MathfForIndex;
            }
            _Cost = _Cost * 1.15f;
            // The index is taken from the multiplied cost before AsFloat replaces _Cost, so these
            // two lines must stay in this order.
            _CostIndex = MathfExpand.GetIndex(_Cost, _CostIndex);
            _Cost = MathfExpand.AsFloat(_Cost);
        }
    }
}
