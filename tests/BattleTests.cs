/*
 * Drives battles from field contact to the result screen through the game's own calls, taps and
 * NGUI messages, stepping EngineHost frame by frame and checking state, HP, HUD and sound. Stage
 * boots, clears the unit and reward lists, sets and selects the given cats and loads a stage,
 * storing the battle manager the other helpers read. Battle and Meet start a fight and run it to
 * the player's first turn. Tap and Menu act on the HUD, Until and Is wait on conditions within a
 * frame budget, and Fight plays turns until the end. Every fact ends by checking that the engine
 * logged no exception.
 */
using System;
using UnityEngine;
using Xunit;
using static BattleState;
using static eCHARACTER_TYPE;

public class BattleTests : World
{
    /// <summary>
    /// Set by Stage to the loaded stage's battle manager; Is, Meet, Fight and Result all read it,
    /// so Stage must run first.
    /// </summary>
    BattleManager m_pManager;

    // Boots with the cats selected, then loads the stage.
    void Stage(int stage, params int[] cats)
    {
        Boot();
        // Clearing both lists first keeps units and rewards from an earlier load out of the counts
        // the facts check.
        MainSystem.m_ListCharcters.Clear();
        MainSystem.m_pListStageClear_Reword.Clear();
        // Each id goes through SetCat and then SelectCat so the cat joins the battle; with no ids
        // only the player fights.
        foreach (int id in cats) { Utillity.SetCat(id); Utillity.SelectCat(id); }
        Stages.Load(stage);
        m_pManager = MainSystem.m_pBattleManager;
    }

    /// <summary>
    /// The first Enemy_Field found under Layer_Enemy; on a stage with several field enemies only
    /// that one is used.
    /// </summary>
    static GameObject FieldEnemy() { return GameObject.Find("Layer_Enemy").GetComponentInChildren<Enemy_Field>().gameObject; }

    // A battle on stage 2 from the field's call, run to the player's first turn.
    void Battle(bool boss, params int[] cats)
    {
        Stage(2, cats);
        // Setting BattleTutorial to 1 skips the battle tutorial, which the tutorial fact shows
        // runs when the flag is unset.
        PlayerPrefs.SetInt("BattleTutorial", 1);
        Meet(boss);
    }

    void Meet(bool boss)
    {
        // Starts the battle against the field enemy on stage 2 with the boss flag as given.
        m_pManager.ReadyBattle(FieldEnemy(), 2, boss);
        FirstTurn();
    }

    // The player's first turn, with the loading screen gone.
    void FirstTurn() { Until(() => Is(PlayerTurn)() && m_pManager.m_objLoading == null, 300); }

    /// <summary>
    /// The n-th unit of the type in list order; an index past the end throws and fails the fact.
    /// </summary>
    static CChacter Unit(eCHARACTER_TYPE type, int n = 0) { return MainSystem.m_ListCharcters.FindAll(c => c.eType == type)[n]; }

    // A tap on the battle HUD at the unit's place on screen, as NGUI sends it.
    static void Tap(CChacter unit)
    {
        // The battle camera projects the unit's world position to the screen, and the press is
        // read at that mouse point.
        EngineHost.SetMouse(MainSystem.m_pBattleCamera.WorldToScreenPoint(unit.m_objResource.transform.position));
        // A press down followed by a press up makes one tap, as NGUI sends it.
        EngineHost.Send(Hud<BattleController>("UI_Select").gameObject, "OnPress", true);
        EngineHost.Send(Hud<BattleController>("UI_Select").gameObject, "OnPress", false);
    }

    /// <summary>
    /// Sends OnClick to a menu button under UI_Select/Center/Imgs, such as NormalAtk, SkillAtk or
    /// Rest.
    /// </summary>
    static void Menu(string button) { EngineHost.Send(Hud<UIButton>("UI_Select/Center/Imgs/" + button).gameObject, "OnClick"); }

    static T Hud<T>(string path) { return MainSystem.m_UIBattleHUD.transform.Find(path).GetComponent<T>(); }

    /// <summary>
    /// RunUntil's result is asserted, so a condition not met within the frames fails the fact here
    /// rather than at a later check.
    /// </summary>
    static void Until(Func<bool> done, int frames) { Assert.True(EngineHost.RunUntil(done, frames)); }

    /// <summary>
    /// Returns a check rather than a value so Until can read the state again after each frame.
    /// </summary>
    Func<bool> Is(BattleState state) { return () => m_pManager._myState == state; }

    [Fact]
    public void FieldEnemyChasesThePlayerItFacesAndStartsTheBattleAfterHalfASecondInReach()
    {
        Stage(2, 2, 5);
        PlayerPrefs.SetInt("BattleTutorial", 1);
        GameObject enemy = FieldEnemy();
        Enemy_Field field = enemy.GetComponent<Enemy_Field>();
        Collider player = MainSystem.m_pFieldPlayer.GetComponent<Collider>();
        // The player stands 1.5 units left of the enemy's starting place.
        Vector3 stand = enemy.transform.position - new Vector3(1.5f, 0, 0);
        // The player stands behind the enemy's first patrol leg; physics reports it while it is inside the enemy's
        // trigger (4 wide).
        float far = 0;
        // Each frame the player is put back at stand, OnTriggerStay is sent only while the enemy's
        // x is within 2 of it (half the trigger's width of 4), and far keeps the largest x
        // reached; the helper returns whether done held within 600 frames.
        Func<Func<bool>, bool> inside = done => EngineHost.RunUntil(() =>
        {
            player.transform.position = stand;
            if (Math.Abs(enemy.transform.position.x - stand.x) < 2) EngineHost.Send(enemy, "OnTriggerStay", player);
            far = Math.Max(far, enemy.transform.position.x);
            return done();
        }, 600);
        Assert.True(inside(() => field._myState == Enemy_Field.NPCState.Chase));
        // Starting 1.5 right of stand, the enemy must have walked more than 1 further unit right,
        // out of the trigger, before turning to chase.
        Assert.True(far > stand.x + 2.5f);
        Assert.True(inside(() => field._myState == Enemy_Field.NPCState.Attack));
        // It stops in reach (0.8) and holds there through the half-second wait.
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 0.7f, 0.8f);
        Vector3 at = enemy.transform.position;
        // Steps on to the next frame count divisible by 15, a few frames inside the wait, so
        // battleStart must still be false.
        inside(() => Time.frameCount % 15 == 0);
        Assert.False(m_pManager.battleStart());
        Assert.True(inside(() => m_pManager.battleStart()));
        // The enemy has not moved while the battle started.
        Assert.Equal(at, enemy.transform.position);
        Assert.Equal(Wait, m_pManager._myState);
        Assert.Equal(101, MainSystem.m_iBattleEnemyID);
        Assert.NotNull(GameObject.Find("UI_BattleLoading"));

        // Once PlayerTurn comes, the battle's units and HUD are checked.
        Until(Is(PlayerTurn), 300);
        // Three enemy units are spawned, each with its resource object named ENEMY_ plus its Uid.
        Assert.Equal(3, MainSystem.m_ListCharcters.FindAll(c => c.eType == ENEMY && c.m_objResource.name == "ENEMY_" + c.m_Uid).Count);
        Assert.Equal(GameObject.Find("Positions/Pos_1").transform.position, Unit(PLAYER).m_objResource.transform.position);
        Assert.Equal(6, MainSystem.m_UIBattleHUD.transform.Find("CharInfo").childCount);
        // The field camera is off and both the field player and the field enemy are hidden for the
        // battle.
        Assert.False(MainSystem.m_pInGameCamara.enabled);
        Assert.False(MainSystem.m_pFieldPlayer.activeSelf || enemy.activeSelf);
        Assert.Same(Manager_Sound.getInstance.m_pClip[1], Manager_Sound.getInstance.GetComponent<AudioSource>().clip);
        // The loading screen is gone within 100 more frames, and the turn label then shows the
        // player's turn text.
        Until(() => GameObject.Find("UI_BattleLoading") == null, 100);
        Assert.Equal("KR Your turn", Hud<UILabel>("UI_Turn/UI_Turn_Label").text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PlayerTapsPickTheHeroThenAnEnemyForANormalAttackAndNextTurnForItsSkill()
    {
        Battle(false);
        // Enemies at indexes 1 and 2 in list order; the enemy at index 0 is left alone.
        CChacter hero = Unit(PLAYER), enemy = Unit(ENEMY, 1), other = Unit(ENEMY, 2);
        Transform hud = MainSystem.m_UIBattleHUD.transform;
        Vector3 home = hero.m_objResource.transform.position;
        // Tapping the hero opens the centre menu and marks its HP card as selected.
        Tap(hero);
        Assert.True(hud.Find("UI_Select/Center").gameObject.activeSelf);
        Assert.Equal("UI_CIRCLE_CH-INFO_134X134", Hud<UISprite>("CharInfo/UI_HPBar_Player/Images/Select").spriteName);
        Menu("NormalAtk");
        Assert.False(hud.Find("UI_Select/Center").gameObject.activeSelf);
        // Choosing NormalAtk closes the menu and lights the enemy's colour point as a target.
        Assert.True(enemy.m_pController.m_pColorPoint.gameObject.activeSelf);
        // A block on another layer between the camera and the enemy doesn't take the tap.
        GameObject block = new GameObject();
        block.AddComponent<BoxCollider>();
        block.layer = LayerMask.NameToLayer("Collider");
        // Halfway along the line from the camera to the enemy, the block sits right in the tap's
        // path.
        block.transform.position = Vector3.Lerp(MainSystem.m_pBattleCamera.transform.position, enemy.m_objResource.transform.position, 0.5f);
        Tap(enemy);
        Assert.Same(enemy, hero.m_pController.m_pTargetData);
        // The attack takes the enemy to 0 HP while the hero is more than 5 units from its start.
        Until(() => enemy.m_iHP == 0, 100);
        Assert.True(Vector3.Distance(home, hero.m_objResource.transform.position) > 5);
        // A damage object showing -10 appears within 5 frames, and the enemy's HP bar fill reads
        // 0.
        Until(() => GameObject.Find("damage") != null, 5);
        Assert.Equal("-10", GameObject.Find("damage").transform.Find("Label").GetComponent<UILabel>().text);
        Assert.Equal(0f, enemy.m_pController.m_pHpSprite.fillAmount);
        // Once m_bAttacked is set the hero is back at its start.
        Until(() => hero.m_pController.m_bAttacked, 100);
        Assert.Equal(home, hero.m_objResource.transform.position);

        Until(Is(EnemyTurn), 100);
        Until(Is(PlayerTurn), 300);
        // At the next player turn the skill is ready, and a tap on an enemy with no menu choice
        // sets no target.
        Assert.True(hero.m_pController.IsSkill());
        Tap(enemy);
        Assert.Null(hero.m_pController.m_pTargetData);
        Tap(hero);
        Menu("SkillAtk");
        // SkillAtk puts the touch state into picking an enemy for the skill.
        Assert.Equal(eTOUCH_STATE.SKILL_TOENEMY, MainSystem.m_battleControll.m_eTouch);
        Tap(other);
        Until(() => other.m_iHP == 0, 100);
        // The skill kills the other enemy, whose attack reads 0, and the hero's skill is spent.
        Assert.Equal(0, other.m_pController.m_iAttack);
        Assert.False(hero.m_pController.IsSkill());
        Until(() => hero.m_pController.m_bAttacked && hero.m_objResource.transform.position == home, 100);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Runs turns, giving the hero its order at each player turn, until the battle ends.
    bool Fight(CChacter hero, Action order)
    {
        // Home is read once, so orders are only given while the hero stands where it began.
        Vector3 home = hero.m_objResource.transform.position;
        return EngineHost.RunUntil(() =>
        {
            // The order runs only in PlayerTurn while the hero has not attacked, has no target and
            // is at home, so it is not repeated mid-attack; the loop stops at End, or returns
            // false after 3000 frames.
            if (m_pManager._myState == PlayerTurn && !hero.m_pController.m_bAttacked && hero.m_pController.m_pTargetData == null && hero.m_objResource.transform.position == home) order();
            return m_pManager._myState == End;
        }, 3000);
    }

    Transform Result()
    {
        // Waits up to 70 frames for the result screen, failing the fact otherwise.
        Until(() => m_pManager.m_objResult != null, 70);
        return m_pManager.m_objResult.transform;
    }

    [Fact]
    public void RestedAlliesHandTheTurnToEachLivingEnemyWhichRunsAtAnAllyAndHitsIt()
    {
        Battle(false, 2);
        CChacter hero = Unit(PLAYER), cat = Unit(NPC);
        UISprite turn = Hud<UISprite>("UI_Turn");
        Tap(hero);
        Menu("Rest");
        // After the hero rests the turn stays with the player, since the cat has not acted.
        EngineHost.Step(2);
        Assert.Equal(PlayerTurn, m_pManager._myState);
        Tap(cat);
        Menu("Rest");
        // The cat's rest ends the player turn within 3 frames, and the turn banner is flipped
        // horizontally.
        Until(Is(EnemyTurn), 3);
        Assert.Equal(UIBasicSprite.Flip.Horizontally, turn.flip);
        Until(Is(PlayerTurn), 400);
        Assert.Equal("KR Enemy turn", turn.GetComponentInChildren<UILabel>().text);
        // Hero and cat hold 150 HP between them; three enemy hits of 10 take 30, and one damage
        // message is kept per hit.
        Assert.Equal(150 - 3 * 10, hero.m_iHP + cat.m_iHP);
        Assert.Equal(3, m_pManager.m_objDamageMsg.Count);
        // When the turn comes back every unit's attacked flag is cleared and the banner is
        // unflipped.
        Assert.All(MainSystem.m_ListCharcters, c => Assert.False(c.m_pController.m_bAttacked));
        Assert.Equal(UIBasicSprite.Flip.Nothing, turn.flip);
        Assert.True(hero.m_pController.IsSkill());

        // A cat killed before it acts has done its turn: the hero's rest hands the turn to the enemy.
        cat.m_pController.SetDamage(cat.m_iHP);
        Tap(hero);
        Menu("Rest");
        Until(Is(EnemyTurn), 100);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WinShowsTheRewardAndItsTapAddsItRemovesTheFieldEnemyAndRestoresTheField()
    {
        Battle(false);
        // The field enemy is kept here so its destruction can be checked after the result.
        GameObject field = MainSystem.m_pFieldEnemy;
        CChacter hero = Unit(PLAYER);
        // Each player turn the hero attacks the first enemy with HP left; Fight must reach End.
        Assert.True(Fight(hero, () => { Tap(hero); Menu("NormalAtk"); Tap(MainSystem.m_ListCharcters.Find(c => c.eType == ENEMY && c.m_iHP > 0)); }));
        // Fifty frames after End there is still no result; Result then waits up to 70 more.
        EngineHost.Step(50);
        Assert.Null(m_pManager.m_objResult);
        Transform result = Result();
        Assert.Equal("UI_FONT_WINNER", result.Find("Root/Image/title/textImg").GetComponent<UISprite>().spriteName);
        Assert.Equal("UI_ICON_COIN", result.Find("Root/Item/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("KR Coin ( 1 ) KR got\nKR Touch to go on", result.Find("Root/Item/Label").GetComponent<UILabel>().text);
        // The label names one coin and asks for a touch, and the battle HUD is hidden.
        Assert.False(MainSystem.m_UIBattleHUD.activeSelf);

        EngineHost.Send(result.Find("Root/TouchBtn").gameObject, "OnClick");
        // The result's tap brings the manager back to Ready within 30 frames; one more frame is
        // stepped before the checks.
        Until(Is(Ready), 30);
        EngineHost.Step(1);
        // The reward list holds exactly one item, id 1 with count 1.
        ItemData reward = Assert.Single(MainSystem.m_pListStageClear_Reword);
        Assert.Equal(1, reward.Id);
        Assert.Equal(1, reward.Count);
        // field == null holds once the object is destroyed, by Unity's equality rule for destroyed
        // objects; the result and battle camera are gone too.
        Assert.True(field == null && m_pManager.m_objResult == null && MainSystem.m_pBattleCamera == null);
        Assert.Empty(MainSystem.m_ListCharcters);
        // The field player, in-game camera and main HUD are back, and the battle flag is off.
        Assert.True(MainSystem.m_pFieldPlayer.activeSelf && MainSystem.m_pInGameCamara.enabled && !MainSystem._isBattle);
        Assert.Equal(1f, MainSystem.m_UIMainHUD.GetComponent<UIPanel>().alpha);
        Assert.Equal("icon_win", Hud<UISprite>("UI_BattleEnd").spriteName);
        Assert.Same(Manager_Sound.getInstance.m_pClip[0], Manager_Sound.getInstance.GetComponent<AudioSource>().clip);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LossShowsTheLoserScreenAndItsTapSendsThePlayerToTheWaypointAndShowsTheEnemyAgain()
    {
        Battle(false);
        GameObject waypoint = new GameObject();
        waypoint.transform.position = new Vector3(10, 1, 0);
        // The waypoint at (10,1,0) is registered by sending the player's collider to its
        // OnTriggerEnter.
        EngineHost.Send(waypoint.AddComponent<Object_Waypoint>().gameObject, "OnTriggerEnter", MainSystem.m_pFieldPlayer.GetComponent<Collider>());
        CChacter hero = Unit(PLAYER);
        // Resting every turn lets the enemies bring the hero to 0 HP, so Fight ends in a loss.
        Assert.True(Fight(hero, () => { Tap(hero); Menu("Rest"); }));
        Assert.Equal(0, hero.m_iHP);
        Transform result = Result();
        Assert.Equal("UI_FONT_LOSER", result.Find("Root/Image/title/textImg").GetComponent<UISprite>().spriteName);
        Assert.Equal("", result.Find("Root/Item/Label").GetComponent<UILabel>().text);
        EngineHost.Send(result.Find("Root/TouchBtn").gameObject, "OnClick");
        Until(Is(Ready), 30);
        // After the loss the player is placed at the waypoint with z lowered by 2: (10,1,0)
        // becomes (10,1,-2).
        Assert.Equal(new Vector3(10, 1, -2), MainSystem.m_pFieldPlayer.transform.position);
        Assert.True(MainSystem.m_pFieldEnemy.activeSelf && MainSystem.m_pFieldPlayer.activeSelf);
        Assert.Empty(MainSystem.m_pListStageClear_Reword);

        // Meeting the enemy again starts a battle whose enemy turn runs; its win, on a stage with no enemy reward, adds
        // none.
        Meet(false);
        hero = Unit(PLAYER);
        Tap(hero);
        Menu("Rest");
        Until(Is(EnemyTurn), 3);
        Until(Is(PlayerTurn), 400);
        // The stage's enemy reward is set to 0 before the enemies die, so this win adds nothing.
        Stage_Table.Getins.pDic[2].EenmyReword = 0;
        // Ten damage to each enemy ends the battle without a tap, and Result then waits for its
        // screen.
        MainSystem.m_ListCharcters.FindAll(c => c.eType == ENEMY).ForEach(c => c.m_pController.SetDamage(10));
        EngineHost.Send(Result().Find("Root/TouchBtn").gameObject, "OnClick");
        Until(Is(Ready), 30);
        Assert.Empty(MainSystem.m_pListStageClear_Reword);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BossOnStage100MetOnTheFieldFightsAndItsWinAddsTheBossRewardAndStartsTheEnding()
    {
        Stage(100);
        PlayerPrefs.SetInt("BattleTutorial", 1);
        GameObject boss = FieldEnemy();
        Collider sight = boss.GetComponent<Collider>(), player = MainSystem.m_pFieldPlayer.GetComponent<Collider>();
        // Past the map's block the player runs at the boss with the stage's button; physics reports the player while
        // its capsule is inside the boss's trigger.
        player.transform.position = new Vector3(4.5f, 0.2f, 1);
        EngineHost.Send(GameObject.Find("FForward_Front"), "OnPress", true);
        // Each frame the two colliders' boxes are overlapped: o is the smaller max minus the
        // larger min on each axis, and all three positive means they meet; spans 0..4 and 3..5
        // give 4 - 3 = 1.
        Until(() =>
        {
            Bounds a = sight.bounds, b = player.bounds;
            Vector3 o = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
            if (o.x > 0 && o.y > 0 && o.z > 0) EngineHost.Send(boss, "OnTriggerStay", player);
            return m_pManager.battleStart();
        }, 60);
        // The battle starts while the player is still more than 1.5 units left of the boss.
        Assert.True(player.transform.position.x < boss.transform.position.x - 1.5f);
        Assert.True(m_pManager.m_bBoss);
        FirstTurn();
        // Thirty damage to the single enemy ends the boss battle.
        Unit(ENEMY).m_pController.SetDamage(30);
        EngineHost.Send(Result().Find("Root/TouchBtn").gameObject, "OnClick");
        Until(Is(Ready), 30);
        // The single reward has id 4.
        Assert.Equal(4, Assert.Single(MainSystem.m_pListStageClear_Reword).Id);
        Assert.False(MainSystem.m_pFieldPlayer.activeSelf || MainSystem._isBattle);
        // After the boss win the field player stays hidden, and the fade goes dark within 31
        // frames.
        Until(() => UI_Fade.getInstance.isDark(), 31);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EachSkillTypeActsOnItsTargets()
    {
        // The boss's ALL_SHOT hits every ally; HEAL and SHIELD act on the picked ally.
        Battle(true, 2, 5);
        CChacter hero = Unit(PLAYER), healer = Unit(NPC), guard = Unit(NPC, 1);
        Unit(ENEMY).m_pController.SetSkill(hero);
        Assert.Equal(new[] { 90, 40, 40 }, new[] { hero.m_iHP, healer.m_iHP, guard.m_iHP });
        healer.m_pController.SetSkill(hero);
        guard.m_pController.SetSkill(healer);
        EngineHost.Step(1);
        // After one frame the heal brings the hero to 100, and the guard's shield on the healer
        // holds 10 with its bar full.
        Assert.Equal(100, hero.m_iHP);
        Assert.Equal(10, healer.m_pController.m_iShild);
        Assert.Equal(0.8f, healer.m_pController.m_pHpSprite.fillAmount, 3);
        Assert.Equal(1f, healer.m_pController.m_pShiled.fillAmount, 3);
        // The 4 damage comes off the shield first: 10 - 4 leaves 6, and HP stays 40.
        healer.m_pController.SetDamage(4);
        Assert.Equal(new[] { 6, 40 }, new[] { healer.m_pController.m_iShild, healer.m_iHP });
        Assert.Empty(EngineHost.Exceptions);

        // ALL_HEAL (no pick) heals every ally; ATTACK_UP raises its caster once per ally for its cool time;
        // ATTACK_DN lowers its target each turn update and gives it all back at its last.
        EngineHost.Reset("LogoScene");
        Battle(false, 3, 4);
        CChacter all = Unit(NPC), up = Unit(NPC, 1);
        hero = Unit(PLAYER);
        Tap(all);
        Menu("SkillAtk");
        // One ALL_HEAL menu choice, with no ally picked, raises all three allies.
        Assert.Equal(new[] { 110, 60, 60 }, new[] { hero.m_iHP, all.m_iHP, up.m_iHP });
        up.m_pController.SetSkill(hero);
        // ATTACK_UP cast on the hero raises the caster's own attack to 15.
        Assert.Equal(15, up.m_pController.m_iAttack);
        Unit(ENEMY).m_pController.SetSkill(up);
        up.m_pController.IsTurnUpdate();
        // The enemy's ATTACK_DN and one turn update take 6 off: 15 - 5 - 1 = 9, with one skill
        // still listed.
        Assert.Equal(15 - 5 - 1, up.m_pController.m_iAttack);
        Assert.Single(up.m_pController.m_pSkill);
        up.m_pController.IsTurnUpdate();
        up.m_pController.IsTurnUpdate();
        // Two more updates reach the last, which gives back the 1 and empties the list, leaving
        // 10.
        Assert.Equal(15 - 5, up.m_pController.m_iAttack);
        Assert.Empty(up.m_pController.m_pSkill);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FirstBattleRunsTheTutorialStepsByTheirTapsThenHandsTheTurnToTheEnemyAndSavesTheFlag()
    {
        Stage(2);
        m_pManager.ReadyBattle(FieldEnemy(), 2, false);
        // Without the BattleTutorial flag the tutorial appears; the wait also covers the loading
        // screen going.
        Until(() => GameObject.Find("UI_BattleTutorial") != null && m_pManager.m_objLoading == null, 300);
        Transform steps = Tutorial_Battle.Getins.transform;
        Func<string, GameObject> step = path => steps.Find(path).gameObject;
        // Steps 0 to 3 show one at a time, and clicking a step shows the next.
        for (int i = 0; i < 4; i++)
        {
            Assert.True(step(i.ToString()).activeSelf && !step((i + 1).ToString()).activeSelf);
            EngineHost.Send(step(i.ToString()), "OnClick");
        }
        // Step 4 holds its own copy of the menu, and its SkillAtk is clicked.
        EngineHost.Send(step("4/UI_Select (1)/Center/Imgs/SkillAtk"), "OnClick");
        CChacter enemy = Unit(ENEMY, 1);
        // The mouse is put on enemy 1, so the click on step 5 picks it as the hero's target.
        EngineHost.SetMouse(MainSystem.m_pBattleCamera.WorldToScreenPoint(enemy.m_objResource.transform.position));
        EngineHost.Send(step("5"), "OnClick");
        Assert.Same(enemy, Unit(PLAYER).m_pController.m_pTargetData);
        Assert.True(step("6").activeSelf && !step("5").activeSelf);
        // The manager stays in Start while the tutorial plays.
        Assert.Equal(Start, m_pManager._myState);
        Assert.True(Tutorial_Battle.IsPlay());

        // Once it has played out, the enemy is dead, the tutorial stops and BattleTutorial is
        // saved as 1; the tutorial object is gone one frame later.
        Until(Is(EnemyTurn), 160);
        Assert.Equal(0, enemy.m_iHP);
        Assert.False(Tutorial_Battle.IsPlay());
        Assert.Equal(1, PlayerPrefs.GetInt("BattleTutorial"));
        EngineHost.Step(1);
        Assert.Null(GameObject.Find("UI_BattleTutorial"));
        Until(Is(PlayerTurn), 300);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Stage21FieldEnemyHoldsStillThroughTheFieldTutorialThenChases()
    {
        Stage(21);
        GameObject enemy = FieldEnemy();
        Vector3 pos = enemy.transform.position;
        // For 30 frames the field tutorial holds the battle flag set and the enemy in place.
        EngineHost.Step(30);
        Assert.True(MainSystem._isBattle);
        Assert.Equal(pos, enemy.transform.position);
        Transform steps = GameObject.Find("UI_BattleTutorial_Field").transform;
        // The enemy stays in Stay through three step clicks; the third shows step 3 and starts the
        // chase.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Enemy_Field.NPCState.Stay, enemy.GetComponent<Enemy_Field>()._myState);
            EngineHost.Send(steps.Find(i.ToString()).gameObject, "OnClick");
        }
        Assert.True(steps.Find("3").gameObject.activeSelf);
        Assert.Equal(Enemy_Field.NPCState.Chase, enemy.GetComponent<Enemy_Field>()._myState);
        // steps == null holds once the tutorial object is destroyed, within 151 frames.
        Until(() => steps == null, 151);
        Assert.Empty(EngineHost.Exceptions);
    }
}
