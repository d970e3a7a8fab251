/*
 * Runs the play field: it builds a 4x4 grid of blocks, spawns the ball objects recorded in
 * UserData, turns taps into raycast hits on blocks, and drives a pooled coin effect. Awake
 * registers the instance in GameMain and fills the coin pool and the index-aligned ball lists.
 * Start lays out the grid and restores the tap stats, and Update ticks the TimedAction fields and
 * the coin TimeCounter each frame. Damage, cost and HP are kept as a float plus an int index and
 * combined through MathfExpand, whose result index is read from a static right after each call.
 * Upgrades and spawns write back to UserData and call SaveAsync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameBasic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Owns the block grid, the ball lists and the tap stats; other code reaches it through
/// GameMain.worldRoot, which Awake assigns.
/// </summary>
public class WorldRoot : MonoBehaviour 
{// /////////////////////////////////////////////////////////////// Object
    [Header("Object")] 
    public GameObject           _SquarList;
    public GameObject           _BallList;
    public GameObject           _BigBallList;
    public Transform            m_GoldEffectObj;
    /// <summary>
    /// Template that Awake copies 50 times under m_GoldEffectObj to form the coin pool.
    /// </summary>
    public BezierBase           m_GoldEffectPrefab;
    
    [Header("")] 
    public GameObject           m_SquareBody;
    public BlockParent          ballSquare;
    public List<BezierBase>     m_GoldEffectList = new List<BezierBase>();
    private float               offsetwidthDistance;
    private float               offsetHeigthDistance;
    /// <summary>
    /// The grid is sectionCountX by sectionCountY cells, 16 blocks in total, and HideSomeSquare's
    /// level formula counts from 16.
    /// </summary>
    private float               sectionCountY = 4;   
    private float               sectionCountX = 4;
    /// <summary>
    /// Margin subtracted from half a cell so that a displaced block stays inside its cell.
    /// </summary>
    private float               squareRadiu = 0.39f;

    /// <summary>
    /// One BlockBody per grid cell, in creation order; the indices here match squareParentCopy.
    /// </summary>
    public  List<BlockBody>     squareParent;
    /// <summary>
    /// Undisplaced cell centres saved by InitSqure, so UpdateSquare can re-randomize from the same
    /// base.
    /// </summary>
    private List<Vector3>       squareParentCopy = new List<Vector3>();
    private int                 m_TipsSquareIndex;
    public  BlockParent         m_TipsSquare;
    
    [Header("Current Ball List")]
    public List<BallBody>       _CurrentBallList = new List<BallBody>();
    public List<BigBallBody>    _CurrentBigBallList = new List<BigBallBody>();
    
    [Header("Current Life Block")]
    private float               _currentHitDamage;
    private int                 _currentHitDamageIndex;
    private float               _lifeSquareTotalHP;
    private int                 _lifeSquareTotalHPIndex;
    
    [Header("Com UIMain")] 
    private UIMain              uimain;
    private UserData            userdata;
    
    // ///////////////////////////////////////////////////////////////

    public  List<BlockBody>     _squareParent
    {
        get => squareParent;
        set => squareParent = value;
    }
    
    [Header("Click Individual")]
    public  int                 _ClickLevel = 1;
    public  float               _ClickDamage = 1;
    public  int                 _ClickDamageIndex;
    public  float               _ClickCost = 11.45f;
    public  int                 _ClickCostIndex;

    private TimedAction         m_TimedAct;
    private TimedAction         m_IsStartForDelay;
    private TimedAction         m_ForDelay;
    private TimedAction         m_GoldEffectTimeACT;
    /// <summary>
    /// Next pool slot to launch in the timed coin emission; StartGoldEffectOBJ resets it to 0.
    /// </summary>
    private int                 m_GoldEffectIndex;
    /// <summary>
    /// True only until the first HideSomeSquare call, which uses it to choose between restoring
    /// saved blocks and rolling a new layout.
    /// </summary>
    private bool                m_IsStart = true;
    private Ray                 ray;
    private RaycastHit2D        hit;
    private TimeCounter         m_GoldEffectTime = new TimeCounter();

    /// <summary>
    /// Per-finger repeat timers and touch-down positions, indexed by touch.fingerId.
    /// </summary>
    private List<float>         m_TouchTimer = new List<float>();    
    private List<Vector2>       m_InputOrgie = new List<Vector2>();
    private Vector2             _InputOrgie;
    private float               m_ForTimer;
    private int                 IE_ForI;
    private int                 IET_ForI;
    private object[]            massage = new object[2];
    
    public  float               _CurrentHitDamage
    {
        get => _currentHitDamage;
        set => _currentHitDamage = value;
    }
    
    public  int                 _CurrentHitDamageIndex
    {
        get => _currentHitDamageIndex;
        set => _currentHitDamageIndex = value;
    }

    public  float               _LifeSquareTotalHP
    {
        get => _lifeSquareTotalHP;
        set => _lifeSquareTotalHP = value;
    }

    public  int                 _LifeSquareTotalHPIndex
    {
        get => _lifeSquareTotalHPIndex;
        set => _lifeSquareTotalHPIndex = value;
    }

    /// <summary>
    /// Index half of the last StatisticsBallDamage result; read it right after calling that method.
    /// </summary>
    public  int                 totalDamageIndex;
    
    private void Awake()
    {
        // uimain and userdata are cached here and used from Start onward, so GameMain.uiMain and
        // UserData.instance must already exist when this Awake runs.
        GameMain.worldRoot = this;
        uimain = GameMain.uiMain;
        userdata = UserData.instance;

        m_SquareBody = Resources.Load<GameObject>("Prefabs/SquarePrefabs/SuqareBody");
        // ballSquare comes from the loaded prefab asset, not from a spawned copy.
        ballSquare = m_SquareBody.transform.Find("BallSquare").GetComponent<BlockParent>();

        if (_SquarList == null)
        {
            _SquarList = transform.Find("SquarList").gameObject;
        }
        if (_BallList == null)
        {
            _BallList = transform.Find("BallList").gameObject;
        }
        if (_BigBallList == null)
        {
            _BigBallList = transform.Find("_BigBallList").gameObject;
        }
        // Null placeholders make each list index equal its data row index, so the spawn code can
        // assign _CurrentBallList[i] directly and later loops skip the empty slots.
        for (int i = 0; i < GameResInfo.instance.BallBodyData.Count; i++)
        {
            _CurrentBallList.Add(null);
        }
        for (int i = 0; i < GameResInfo.instance.BigBallBodyData.Count; i++)
        {
            _CurrentBigBallList.Add(null);
        }

        // Ten per-finger slots, indexed by finger id; Update only reads touches while fewer than
        // ten are down.
        for (int i = 0; i < 10; i++)
        {
            m_TouchTimer.Add(0);
            m_InputOrgie.Add(Vector2.zero);
        }

        // A pool of 50 inactive coins that both coin effects reuse.
        for (int i = 0; i < 50; i++)
        {
            var obj = Instantiate(m_GoldEffectPrefab, m_GoldEffectObj);

            obj.gameObject.SetActive(false);
            
            m_GoldEffectList.Add(obj);
        }
    }

    /// <summary>
    /// Runs on every tick of m_GoldEffectTimeACT, launching one pooled coin per call. Once the
    /// count-th coin is launched, the action clears itself and the emission stops.
    /// </summary>
    private void IsGoldEffectAct(int count, Vector2 startpos, Vector2 targetpos)
    {
        // Activates the coin at m_GoldEffectIndex and launches it with a random jumpHeight in [-2,
        // 2] and a random last InitEmit argument in [0.4, 0.7].
        m_GoldEffectList[m_GoldEffectIndex].gameObject.SetActive(true);

        m_GoldEffectList[m_GoldEffectIndex].jumpHeight = Random.Range(-2f, 2f);
       
        m_GoldEffectList[m_GoldEffectIndex].InitEmit(startpos, targetpos, null, Random.Range(0.4f, 0.7f));

        // The index is only bounded by count, so count can be at most the pool size of 50.
        if (m_GoldEffectIndex < count - 1)
        {
            m_GoldEffectIndex++;
        }
        else
        {
            // Nulling the action stops Update from ticking it, which ends the emission after count
            // coins; for example, count 5 launches indices 0 to 4.
            m_GoldEffectTimeACT = null;
        }
    }
    
    /// <summary>
    /// Has two modes: isdown drops setCount coins from the top edge under gravity and later gathers
    /// them, while the other mode emits coins one at a time from startPos to targetPos.
    /// </summary>
    public void StartGoldEffectOBJ(int setCount, Vector2 startPos, Vector2 targetPos, bool isdown = false)
    {
        if (isdown)
        {
            for (int i = 0; i < setCount; i++)
            {
                float ranX;

                var nov3 = uimain.pointUL.transform.position;
                
                // x is random between pointUL and pointUR, and y is pointUL's height, so the coins
                // start along the top edge.
                ranX = Random.Range(nov3.x, uimain.pointUR.transform.position.x);

                m_GoldEffectList[i].gameObject.SetActive(true);
                m_GoldEffectList[i].transform.position = new Vector2(ranX, uimain.pointUL.transform.position.y);

                // A gravity scale between 0.5 and 1.5 makes the coins fall at different rates.
                m_GoldEffectList[i]._Rig2D.gravityScale = Random.Range(0.5f, 1.5f);

                m_GoldEffectList[i]._Rig2D.simulated = true;
                
                // Restarting the counter on each pass leaves one timer, with target 2, running
                // from the last coin; once Update sees it reach the target, IsGoldEffectDownSous
                // sends the coins toward uimain._AssetsImage.
                m_GoldEffectTime.SetTarget(2);
                m_GoldEffectTime.Start();

                m_GoldEffectList[i].m_Trail.SetActive(false);
            }
        }
        else
        {
            // Starting again at slot 0 means a new emission reuses the pool from its start, even
            // if an earlier emission is still in flight.
            m_GoldEffectIndex = 0;

            // Each tick of this TimedAction calls IsGoldEffectAct, which launches one coin and
            // clears the field after the last one.
            m_GoldEffectTimeACT = new TimedAction(() => IsGoldEffectAct(setCount, startPos, targetPos), 0, 0.1f);
        }
    }

    /// <summary>
    /// Turns on the trail of every pooled coin, not only the ones dropped, and sends each from its
    /// current position to TargetPos with a random jumpHeight, MoveSpeed and emit time.
    /// </summary>
    void IsGoldEffectDownSous(Vector2 TargetPos)
    {
        for (int i = 0; i < m_GoldEffectList.Count; i++)
        {
            m_GoldEffectList[i].m_Trail.SetActive(true);
            
            m_GoldEffectList[i].jumpHeight = Random.Range(-2f, 2f);
       
            m_GoldEffectList[i].MoveSpeed = Random.Range(1f, 3f);
            
            m_GoldEffectList[i].InitEmit(m_GoldEffectList[i].transform.position, TargetPos, null, Random.Range(0.5f, 1.5f));
        }
        
        m_GoldEffectTime.SetTarget(0);
        m_GoldEffectTime.Start();
    }
    
    void Start()
    {
        // Builds the grid before spawning the balls, then loads the tap stats from userdata slot
        // 0.
        InitSqure();

        InitLateSaveBallBody();
        InitLateSaveBigBallBody();
        
        _ClickLevel = userdata.currentBallLevel[0];
        _ClickDamage = userdata.currentBallDamage[0];
        _ClickDamageIndex = userdata.currentBallDamageIndex[0];
        _ClickCost = userdata.currentBallCost[0];
        _ClickCostIndex = userdata.currentBallCostIndex[0];
    }

    void Update()
    {
        // Each TimedAction field is ticked only while it is non-null; the callbacks null their own
        // field to stop.
        if (m_TimedAct != null)
        {
            m_TimedAct.Update();
        }

        if(m_ForDelay != null)
        {
            m_ForDelay.Update();
        }
        
        if (m_IsStartForDelay != null)
        {
            m_IsStartForDelay.Update();
        }
        
        if (m_GoldEffectTimeACT != null)
        {
            m_GoldEffectTimeACT.Update();
        }

        m_ForTimer += Time.deltaTime;
        
        // While a finger stays down, the tap repeats every 0.1 s. Began stores the position and
        // hits once at once; the timer then fires more hits at that stored position, not at where
        // the finger has moved.
        if (Input.touchCount > 0 && Input.touchCount < 10)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began)
                {
                    m_InputOrgie[touch.fingerId] = Input.GetTouch(i).position;
                    
                    HitClick(m_InputOrgie[touch.fingerId]);
                }

                m_TouchTimer[touch.fingerId] += Time.deltaTime;

                // For example, at 60 fps the timer passes 0.1 after about six frames, so a held
                // finger hits about ten times per second.
                if (m_TouchTimer[touch.fingerId] >= 0.1f)
                {
                    HitClick(m_InputOrgie[touch.fingerId]);
                    
                    m_TouchTimer[touch.fingerId] = 0f;
                }

                // On release the slot is reset, so a finger reusing this id starts a fresh 0.1
                // s repeat.
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    m_TouchTimer[touch.fingerId] = 0;
                    m_InputOrgie[touch.fingerId] = Vector2.zero;
                }
            }
        }

        // m_GoldEffectTime advances only between its start and its target; in the frame it reaches
        // the target, IsGoldEffectDownSous is called.
        if (m_GoldEffectTime.HasTarget() && !m_GoldEffectTime.ReachTarget())
        {
            m_GoldEffectTime.Update();
        }
        
        if (m_GoldEffectTime.HasTarget() && m_GoldEffectTime.ReachTarget())
        {
            IsGoldEffectDownSous(uimain._AssetsImage.transform.position);
        }
    }

    /// <summary>
    /// Turns a screen point into a 2D raycast of length 1 against layer 10 only, and damages the
    /// BlockBody that is hit.
    /// </summary>
    void HitClick(Vector3 touchPos)
    {
        ray = Camera.main.ScreenPointToRay(touchPos);
        hit = Physics2D.Raycast(ray.origin, ray.direction, 1, 1 << 10);

        if (hit.collider != null && hit.transform.GetComponent<BlockBody>() != null)
        {
            BlockBody body = hit.transform.GetComponent<BlockBody>();
            
            // m_IsClickHit marks on the block that this damage came from a tap.
            body.m_IsClickHit = true;
            
            // A running tapXSixTime multiplies tap damage by six; for example, 5 becomes 30.
            var newdamage = userdata.tapXSixTime > 0 ?  userdata.currentBallDamage[0] * 6 : userdata.currentBallDamage[0];
            // GetIndex must read the raw product, so it runs before AsFloat rewrites newdamage.
            var newIndex = MathfExpand.GetIndex(newdamage, userdata.currentBallDamageIndex[0]);

            newdamage = MathfExpand.AsFloat(newdamage);
            
            body.HitCast(newdamage, newIndex);
        }
    }

    /// <summary>
    /// Spawns a ball for each index from 1 up whose unlockBall entry is false, parents it under
    /// _BallList and records it in _CurrentBallList, then saves.
    /// </summary>
    void InitLateSaveBallBody()
    {
        // A list with one entry or none holds at most slot 0, which is the tap and has no ball
        // object.
        if (userdata.unlockBall.Count <= 1) return; 
        
        for (int i = 0; i < userdata.unlockBall.Count; i++)
        {
            if (i == 0) continue;
            
            if (userdata.unlockBall[i] == false)
            {
                BallBody _bett = Instantiate(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
                _bett.transform.parent = _BallList.transform;
                // The sprite is chosen by index; for example, i = 3 loads
                // Textures/BallImage/Ball_3.
                _bett._Sprite.sprite = Resources.Load<Sprite>("Textures/BallImage/Ball_" + i);
                _bett._BallID = i;
                // Base speed comes from the data row, and AllBallSpeedDouble later scales from
                // this same row.
                _bett._Force = GameResInfo.instance.BallBodyData[i].speed;
                _bett.UpdateBallInfo();
                _CurrentBallList[i] = _bett;
            }
        }

        userdata.SaveAsync();
        Debug.Log("InitLateSaveBallBody");
    }

    /// <summary>
    /// Runs the same spawn pass for big balls, but starts at index 0, because no big-ball slot
    /// stands for the tap.
    /// </summary>
    void InitLateSaveBigBallBody()
    {
        for (int i = 0; i < userdata.unlockBigBall.Count; i++)
        {
            if (userdata.unlockBigBall[i] == false)
            {
                BigBallBody _bigball = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
                _bigball.transform.parent = _BigBallList.transform;
                _bigball._Sprite.sprite = Resources.Load<Sprite>("Textures/BigBallImage/BigBall_" + i);
                _bigball._BallID = i;
                _bigball._Force = GameResInfo.instance.BigBallBodyData[i].speed;
                _bigball.UpdateBigBallInfo();
                _CurrentBigBallList[i] = _bigball;
            }
        }

        userdata.SaveAsync();
        Debug.Log("InitLateSaveBigBallBody");
    }
    
    /// <summary>
    /// 初始化方咯
    /// </summary>
    public void InitSqure()
    {
        // Lays out the grid between the four corner markers of uimain, spawns each block hidden
        // and dead, then calls HideSomeSquare to choose which blocks to show.
        squareParent = new List<BlockBody>(); 

        var DLorgie = uimain.pointDL.transform.position;
        var ULorgie = uimain.pointUL.transform.position;
        var URorgie = uimain.pointUR.transform.position;
        var DRorgie = uimain.pointDR.transform.position;
        
        // The width is taken from DL to DR and the height from UR to DR, so the markers are
        // expected to form an upright rectangle.
        float distanceX = Vector2.Distance(DLorgie, DRorgie);
        float distanceY = Vector2.Distance(URorgie, DRorgie);

        var sectionCountX_distanceX = distanceX / sectionCountX;
        var sectionCountY_distanceY = distanceY / sectionCountY;

        // For example, a width of 8 gives cells 2 wide, so the limit is 2/2 - 0.39 = 0.61, and
        // each block moves between 0.305 and 0.61 from its cell centre.
        offsetwidthDistance = sectionCountX_distanceX / 2 - squareRadiu;
        offsetHeigthDistance = sectionCountY_distanceY / 2 - squareRadiu;
        
        for (int i = 0; i < sectionCountY; i++)
        {
            for (int j = 0; j < sectionCountX; j++)
            {
                // The outer loop steps x and the inner loop steps y; with both counts at 4, this
                // still visits each cell once.
                var sectionX = DLorgie.x + sectionCountX_distanceX * i;//四個範圍內去取得位置
                var sectionY = DRorgie.y + sectionCountY_distanceY * j;
               
                float offsetwidth = Random.Range(offsetwidthDistance / 2, offsetwidthDistance);   //格子offset支援
                float offsetheigth = Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);

                // A random screen point inside the centre panel, above the bottom panel, is
                // converted to world space; its direction from the world origin sets which way the
                // block is nudged.
                Vector2 ranUI = new Vector2(Random.Range(0, uimain._CenterPanelBody.rect.width), Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));

                var uiposToworldPos = Camera.main.ScreenToWorldPoint(ranUI);
              
                var v3 = (Vector2)uiposToworldPos - Vector2.zero;
                
                // Both offsets share that direction; only x of the first and y of the second are
                // used.
                var offset = v3.normalized * offsetwidth;
                var offset2 = v3.normalized * offsetheigth;
               
                var squareObj = Instantiate(m_SquareBody, _SquarList.transform);
    
                var square = squareObj.transform.Find("BallSquare").GetComponent<BlockBody>();
    
                squareObj.transform.position = new Vector3(sectionX + sectionCountX_distanceX / 2 + offset.x,
                    sectionY + sectionCountY_distanceY / 2 + offset2.y, 1);
                
                // Blocks start hidden and marked dead, and HideSomeSquare brings the chosen ones
                // to life.
                square.m_BlockBody.gameObject.SetActive(false);
                square._IsDie = true;
                
                squareParent.Add(square);

                // The undisplaced centre, kept for UpdateSquare.
                Vector3 copy = new Vector3(sectionX + sectionCountX_distanceX / 2, sectionY + sectionCountY_distanceY / 2, 1);
                
                squareParentCopy.Add(copy);
            } 
        }
        
        // When the level is 10 or less, HideSomeSquare replaces this random argument with its
        // level formula.
        HideSomeSquare(Random.Range(0, 4));
    }

    private System.Random r = new System.Random();

    /// <summary>
    /// 亂數洗牌
    /// </summary>
    /// <param name="deck"></param>
    /// <typeparam name="T"></typeparam>
    public void Shuffle<T>(IList<T> deck)
    {
        // Shuffles the list in place: each position from the end swaps with a random index at or
        // before it; for example, with 4 items, n = 3 picks k from 0 to 3. The System.Random r
        // gives a sequence separate from UnityEngine.Random.
        for (int n = deck.Count - 1; n > 0; --n)
        {
            int k = r.Next(n + 1);
            
            T temp = deck[n];
            
            deck[n] = deck[k];
            
            deck[k] = temp;
        }
    }

    /// <summary>
    /// 初始化方塊
    /// </summary>
    /// <returns></returns>
    IEnumerator IsStartForDelay(List<int> ramdomList)
    {
        yield return new WaitForSeconds(0.05f);
        
        if (IE_ForI < userdata.currentSquareHPList.Count)
        {
            if (userdata.currentSquareHPList[IE_ForI] >= 1)
            {
                squareParent[ramdomList[IE_ForI]].m_SpriteRenderer.transform.localScale = Vector3.zero;
                squareParent[ramdomList[IE_ForI]].m_BlockBody.gameObject.SetActive(true);
                
                squareParent[ramdomList[IE_ForI]].ReSetAtb();
                squareParent[ramdomList[IE_ForI]]._IsDie = false;
                squareParent[ramdomList[IE_ForI]]._CurrentHP = userdata.currentSquareHPList[IE_ForI];
                squareParent[ramdomList[IE_ForI]]._CurrentHPIndex = userdata.currentSquareHPIndexList[IE_ForI];
            }
            IE_ForI++;

            StartCoroutine(IsStartForDelay(ramdomList));
        }
        else
        {
            IE_ForI = 0;
        }
    }

    IEnumerator ForDelay(List<int> SquareHideList, List<int> ramdomList)
    {
        yield return new WaitForSeconds(0.05f);
        
        if (IET_ForI < SquareHideList.Count)
        {
            squareParent[SquareHideList[ramdomList[IET_ForI]]].m_SpriteRenderer.transform.localScale = Vector3.zero;
            squareParent[SquareHideList[ramdomList[IET_ForI]]].m_BlockBody.gameObject.SetActive(true);
            IET_ForI++;

            StartCoroutine(ForDelay(SquareHideList, ramdomList));
        }
        else
        {
            IET_ForI = 0;
        }
    }
    
    /// <summary>
    /// After HideSomeSquare, this holds the indices of the blocks left alive; the indices removed
    /// from it stay hidden.
    /// </summary>
    private List<int> squareHideList = new List<int>();

    /// <summary>
    /// 初始化場景中的Square handle
    /// </summary>
    public void HideSomeSquare(int hideCount = 3)
    {
        // Up to level 10 the count comes from the level: level 4 gives 16 - 6 = 10, and level 10
        // gives 1. Above level 10 the caller's value is used, which is 0 to 3 from the callers
        // here.
        if (userdata.level <= 10)
        {
            hideCount = (int)(16 - userdata.level * 1.5f);
        }
        
        // The totals are zeroed so that they are either restored from userdata or summed afresh
        // below.
        squareHideList = new List<int>();
        List<int> ramdomList = new List<int>();
        _CurrentHitDamage = 0;
        _CurrentHitDamageIndex = 0;
        _lifeSquareTotalHP = 0;
        _lifeSquareTotalHPIndex = 0;

        // Saved blocks are restored only on the first call, and only when a saved HP list exists
        // and adoptTips is false.
        if (userdata.currentSquareHPList.Count == 0 || userdata.adoptTips)
        {
            m_IsStart = false;
        }

        if (m_IsStart)
        {
            _CurrentHitDamage = userdata._CurrentHitDamage;
            _currentHitDamageIndex = userdata._CurrentHitDamageIndex;
            
            _lifeSquareTotalHP = userdata._SquareTotalHP;
            _lifeSquareTotalHPIndex = userdata._SquareTotalHPIndex;
                
            // Saved entry i is applied to block ramdomList[i], so saved HPs land on shuffled
            // cells; entries below 1 leave their block hidden and dead.
            for (int i = 0; i < userdata.currentSquareHPList.Count; i++)
            {
                ramdomList.Add(i);
            }

            Shuffle(ramdomList);
            // One block appears per TimedAction tick, with its scale set to zero first; once every
            // entry is handled, the action resets IE_ForI and clears itself.
            m_IsStartForDelay = new TimedAction((() =>
            {
                if (IE_ForI < userdata.currentSquareHPList.Count)
                {
                    if (userdata.currentSquareHPList[IE_ForI] >= 1)
                    {
                        squareParent[ramdomList[IE_ForI]].m_SpriteRenderer.transform.localScale = Vector3.zero;
                        squareParent[ramdomList[IE_ForI]].m_BlockBody.gameObject.SetActive(true);
                
                        squareParent[ramdomList[IE_ForI]].ReSetAtb();
                        squareParent[ramdomList[IE_ForI]]._IsDie = false;
                        squareParent[ramdomList[IE_ForI]]._CurrentHP = userdata.currentSquareHPList[IE_ForI];
                        squareParent[ramdomList[IE_ForI]]._CurrentHPIndex = userdata.currentSquareHPIndexList[IE_ForI];
                    }

                    IE_ForI++;
                }
                else
                {
                    IE_ForI = 0;
                    m_IsStartForDelay = null;
                }
            }), 0, 0.05f);
        }
        else
        {

            for (int i = 0; i < squareParent.Count; i++)
            {
                squareHideList.Add(i);
            }
            
            // Draws random cells until hideCount distinct ones are removed, and a repeat of a cell
            // already removed does not count; for example, hideCount 10 leaves 6 live indices.
            for (int i = 0; i < hideCount;)
            {
                int ran = Random.Range(0, squareParent.Count);
            
                if (squareHideList.Contains(ran))
                {
                    squareHideList.Remove(ran);
                    i++;
                }
            }

            // ramdomList shuffles the positions within squareHideList, so the reveal order below
            // is random.
            for (int i = 0; i < squareHideList.Count; i++)
            {
                ramdomList.Add(i);
            }
            
            Shuffle(ramdomList);

            // Shows one surviving block per tick in that shuffled order, then resets IET_ForI and
            // clears itself.
            m_ForDelay = new TimedAction((() =>
            {
                if (IET_ForI < squareHideList.Count)
                {
                    squareParent[squareHideList[ramdomList[IET_ForI]]].m_SpriteRenderer.transform.localScale = Vector3.zero;
                    squareParent[squareHideList[ramdomList[IET_ForI]]].m_BlockBody.gameObject.SetActive(true);
                    IET_ForI++;
                }
                else
                {
                    IET_ForI = 0;
                    m_ForDelay = null;
                }
            }), 0, 0.05f);
        
            // Blocks are revived at once, before the timed reveal shows them, and their HP after
            // ReSetAtb is added to the level total.
            for (int i = 0; i < squareHideList.Count; i++)
            {
                squareParent[squareHideList[i]].ReSetAtb();
                squareParent[squareHideList[i]]._IsDie = false;
                _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, squareParent[squareHideList[i]]._CurrentHP, squareParent[squareHideList[i]]._CurrentHPIndex);
                // ADDIndex must be read straight after ADD, because it holds the index of that
                // sum.
                _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
            }

            // A tip block is picked only when adoptTipsIndex is 0; for other values, StartTipsPos
            // gets Vector3.zero.
            if (userdata.adoptTipsIndex == 0)
            {
                m_TipsSquareIndex = Random.Range(0, squareHideList.Count - 1);
                squareParent[squareHideList[m_TipsSquareIndex]].m_IsTipsSquaer = true;
                m_TipsSquare = squareParent[squareHideList[m_TipsSquareIndex]];
            }
            if (userdata.adoptTips)
            {
                GameMain.uiMain.StartTipsPos(userdata.adoptTipsIndex != 0 ? Vector3.zero : m_TipsSquare.transform.position, userdata.adoptTipsIndex);
            }

        }
        
        // The slider is updated after the totals are set in either branch, and clearing m_IsStart
        // makes every later call roll a new layout.
        uimain.UpdateLevelSliderInfo();
        m_IsStart = false;
    }

    public bool HaveLifeSquare()
    {
        // Counts the blocks not marked dead and returns whether any exist.
        int lifeHave = 0;
        
        for (int i = 0; i < squareParent.Count; i++)
        {
            if (squareParent[i]._IsDie == false)
            {
                lifeHave++;
            }
        }
        
        return (lifeHave > 0);
    }
    
    /// <summary>
    /// 更新新方位置
    /// </summary>
    public void UpdateSquare()
    {
        // Each parent goes back to its stored cell centre, then is pushed by a fresh random offset
        // built as in InitSqure.
        for (int i = 0; i < squareParentCopy.Count; i++)
        {
            var sqr = squareParent[i];
            
            sqr.transform.parent.transform.position = squareParentCopy[i];
            
            float offsetwidth = Random.Range(offsetwidthDistance / 2, offsetwidthDistance);   //格子offset支援
            float offsetheigth = Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);

            Vector2 ranUI = new Vector2(Random.Range(0, uimain._CenterPanelBody.rect.width), Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));
            
            var uiposToworldPos = Camera.main.ScreenToWorldPoint(ranUI);
          
            var v3 = (Vector2)uiposToworldPos - Vector2.zero;
            
            var offset = v3.normalized * offsetwidth;
            var offset2 = v3.normalized * offsetheigth;

            // The new position starts from the child block's world position after that reset, and
            // z is left at 0.
            sqr.transform.parent.transform.position = new Vector3(sqr.transform.position.x + offset.x, sqr.transform.position.y + offset2.y);
        }
        
        // Re-rolls which blocks are shown, which also recomputes the HP total.
        HideSomeSquare(Random.Range(0, 4));
    }

    /// <summary>
    /// 單點升級
    /// </summary>
    public void ClickLevelUp()
    {
        // Up to level 40, damage equals the level; past 40 it grows 10% per level, so 40 damage at
        // level 41 becomes 44 before it is normalized.
        _ClickLevel++;
        _ClickDamage = _ClickLevel > 40 ? _ClickDamage * 1.1f : _ClickLevel;
        _ClickDamage = MathfExpand.AsForFloat(_ClickDamage, _ClickDamageIndex);
        _ClickDamageIndex = MathfExpand.MathfForIndex;

        // Cost grows 15% per level, so 11.45 becomes about 13.17; the index is computed before
        // AsFloat rescales the value.
        _ClickCost = _ClickCost * 1.15f;
        _ClickCostIndex = MathfExpand.GetIndex(_ClickCost, _ClickCostIndex);
        _ClickCost = MathfExpand.AsFloat(_ClickCost);

        // Writes the new tap stats into userdata slot 0 and saves.
        userdata.currentBallLevel[0] = _ClickLevel;
        userdata.currentBallDamage[0] = _ClickDamage;
        userdata.currentBallDamageIndex[0] = _ClickDamageIndex;
        userdata.currentBallCost[0] = _ClickCost;
        userdata.currentBallCostIndex[0] = _ClickCostIndex;
            
        userdata.SaveAsync();
    }

    /// <summary>
    /// 升級子彈
    /// </summary>
    /// <param name="index"></param>
    public void BallLevelUp(int index)
    {
        // Slot 0 is the tap; ClickLevelUp then overwrites currentBallLevel[0] with _ClickLevel, so
        // slot 0's new level comes from _ClickLevel++.
        userdata.currentBallLevel[index]++;

        if (index == 0)
        {
            ClickLevelUp();
        }
        else
        {
            // A ball object must exist in this slot; its cost and damage fields after
            // UpdateBallInfo are copied into userdata.
            _CurrentBallList[index].UpdateBallInfo();
            userdata.currentBallCost[index] = _CurrentBallList[index]._Cost;
            userdata.currentBallCostIndex[index] = _CurrentBallList[index]._CostIndex;
            userdata.currentBallDamage[index] = _CurrentBallList[index]._Damage;
            userdata.currentBallDamageIndex[index] = _CurrentBallList[index]._DamageIndex;

            userdata.SaveAsync();
        }
    }

    /// <summary>
    /// 升級大球
    /// </summary>
    /// <param name="index"></param>
    public void BigBallLevelUp(int index)
    {
        userdata.currentBigBallLevel[index]++;

        // Does the same copy-back for a big ball, so _CurrentBigBallList[index] must already be
        // spawned.
        _CurrentBigBallList[index].UpdateBigBallInfo();

        userdata.currentBigBallDamage[index] = _CurrentBigBallList[index]._Damage;
        userdata.currentBigBallDamageIndex[index] = _CurrentBigBallList[index]._DamageIndex;

        userdata.currentBigBallCost[index] = _CurrentBigBallList[index]._Cost;
        userdata.currentBigBallCostIndex[index] = _CurrentBigBallList[index]._CostIndex;
        
        userdata.SaveAsync();
    }
    
    /// <summary>
    /// 新遊戲...
    /// </summary>
    public void CreateNewGame()
    {
        // (1) 進入初始化
        _ClickLevel = 1;
        // The tap stats return to the values in data row 0; userdata is not written here.
        _ClickDamage = GameResInfo.instance.BallBodyData[0].damage;
        _ClickDamageIndex = GameResInfo.instance.BallBodyData[0].damageindex;
        _ClickCost = GameResInfo.instance.BallBodyData[0].cost;
        _ClickCostIndex = GameResInfo.instance.BallBodyData[0].costindex;
        
        // (2) 初始化管理格子的數值
        _CurrentHitDamage = 0;
        _currentHitDamageIndex = 0;
        _lifeSquareTotalHP = 0;
        _lifeSquareTotalHPIndex = 0;
        
        // Each ball is stopped, has its collider disabled and is flagged with m_NewGameEffect,
        // then its slot is nulled; the objects are not destroyed here.
        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                _CurrentBallList[i]._RigidBody.velocity = Vector2.zero;
                _CurrentBallList[i]._CCollider.enabled = false;
                _CurrentBallList[i].m_NewGameEffect = true;
            }

            _CurrentBallList[i] = null;
        }
        

        // Every block is killed and hidden; UpdateSquare below re-lays the grid, and
        // HideSomeSquare then zeroes and recomputes the totals.
        for (int i = 0; i < squareParent.Count; i++)
        {
            squareParent[i]._IsDie = true;
            squareParent[i].m_BlockBody.gameObject.SetActive(false);
            
            _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, squareParent[i]._CurrentHP, squareParent[i]._CurrentHPIndex);
            _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
            
            uimain.UpdateLevelSliderInfo();
        }
        
        UpdateSquare();
    }

    /// <summary>
    /// 總子彈傷害
    /// </summary>
    public float StatisticsBallDamage()
    {
        // Sums the damage of every spawned ball and big ball as a value/index pair; the value is
        // returned and the index is left in totalDamageIndex, so read both together.
        float totalDamage = 0;
        totalDamageIndex = 0;

        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                totalDamage = MathfExpand.ADD(totalDamage, totalDamageIndex, _CurrentBallList[i]._Damage, _CurrentBallList[i]._DamageIndex);
                totalDamageIndex = MathfExpand.ADDIndex;
            }
        }
        
        for (int i = 0; i < _CurrentBigBallList.Count; i++)
        {
            if (_CurrentBigBallList[i] != null)
            {
                totalDamage = MathfExpand.ADD(totalDamage, totalDamageIndex, _CurrentBigBallList[i]._Damage,
                    _CurrentBigBallList[i]._DamageIndex);

                totalDamageIndex = MathfExpand.ADDIndex;
            }
        }

        return totalDamage;
    }

    /// <summary>
    /// 全部子彈速度 * x
    /// </summary>
    public void AllBallSpeedDouble(bool onoff)
    {
        // Force is always set from the data row's speed, so repeated calls with true stay at 2x
        // instead of compounding, and false restores 1x; AutoSetVelocity then applies the new
        // force.
        if (onoff)
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed * 2;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }
            
            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed * 2;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }

        }
        else
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }
            
            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
    }
}
