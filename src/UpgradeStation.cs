/*
 * Runs a robot that grabs the player for upgrades. Update shows a press-E prompt out of combat,
 * within range on the horizontal plane, with the cursor off and the player not held. Pressing E
 * turns the robot's spine toward the player; when that turn ends, the player becomes kinematic, is
 * parented to the hand and moved there, and the spine turns back. ReparentPlayerCamera moves the
 * camera and opens the upgrade UI once it arrives. Closing the UI either releases the player at
 * once or, after a non-clone upgrade, plays PerformUpgrade, leaving the release to
 * ReleasePlayerAfterUpgrade.
 */
using UnityEngine;

public class UpgradeStation : MonoBehaviour {

    public GameObject UpgradePressE;
    public Transform PressETarget;
    public float MaxActivationDistance;
    public Animator RobotAnimator;

    public ITweenMover RobotSpine;
    public ITweenHash FacePlayerHash;
    public ITweenHash FaceForwardHash;
    public Transform PlayerHandParent;
    public float MoveToHandTime;
    public Transform UpgradeCamera;
    public float CameraMoveTime_Grab;
    public float CameraMoveTime_Release;
    public float CameraMoveTime_ReleaseAfterUpgrade;

    /// <summary>
    /// Set by a non-clone upgrade, cleared when the UI closes and PerformUpgrade plays instead of
    /// an immediate release.
    /// </summary>
    bool _playUpgradeAnimationOnUIClosed;
    /// <summary>
    /// Set by a bow unlock whose tutorial is unseen; while set E is ignored, and it clears only
    /// when the tutorial is shown.
    /// </summary>
    bool _showBowTutorialOnClose;

    /// <summary>
    /// True from activation until release; it hides both availability labels and blocks the prompt.
    /// </summary>
    bool _isHoldingPlayer;

    public GameObject UpgradeAvailableLabel;
    public GameObject UpgradeNotAvailableLabel;

    void Start() {
        Singleton<GlobalEventManager>.Instance.AddEventListener(GlobalEvents.AvailableSkillPointsChanged, refreshUpgradeRobot);
        Singleton<GlobalEventManager>.Instance.AddEventListener(GlobalEvents.GameRestarted, onGameRestarted);
        Singleton<GlobalEventManager>.Instance.AddEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, onUpgradeCompleted);

        // Syncs the animator and labels with the current skill points before any event arrives.
        refreshUpgradeRobot();
    }

    void OnDestroy() {
        Singleton<GlobalEventManager>.Instance.RemoveEventListener(GlobalEvents.AvailableSkillPointsChanged, refreshUpgradeRobot);
        Singleton<GlobalEventManager>.Instance.RemoveEventListener(GlobalEvents.GameRestarted, onGameRestarted);
        Singleton<GlobalEventManager>.Instance.RemoveEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, onUpgradeCompleted);
    }

    void onGameRestarted() {
        // A restart clears every flag so no pending animation or tutorial carries over.
        _isHoldingPlayer = false;
        _showBowTutorialOnClose = false;
        _playUpgradeAnimationOnUIClosed = false;
        refreshUpgradeRobot();
    }

    void refreshUpgradeRobot() {
        var hasUpgrades = Singleton<UpgradeManager>.Instance.GetAvailableSkillPoints() > 0;
        RobotAnimator.SetBool("HasUpgrades", hasUpgrades);
        // Both labels stay hidden while the player is held, whatever the skill points.
        UpgradeAvailableLabel.SetActive(hasUpgrades && !_isHoldingPlayer);
        UpgradeNotAvailableLabel.SetActive(!hasUpgrades && !_isHoldingPlayer);
    }

    void Update() {
        if (Singleton<GameFlowManager>.Instance.IsInCombat()) {
            return;
        }

        var player = Singleton<CharacterTracker>.Instance.GetPlayer();

        if (player == null) {
            return;
        }

        var distance = PressETarget.position-player.transform.position;
        // Only horizontal distance counts; e.g. an offset of (3, 5, 4) measures 5.
        distance.y = 0f;

        if (distance.magnitude < MaxActivationDistance && !Singleton<InputManager>.Instance.IsCursorEnabled() && !_isHoldingPlayer) {
            // Positioning and the Show animation run only when the prompt turns on, not again on
            // each frame it stays visible.
            if (!UpgradePressE.gameObject.activeSelf) {
                UpgradePressE.gameObject.SetActive(true);
                UpgradePressE.GetComponent<FollowWorldTransform>().UpdatePosition();
                UpgradePressE.GetComponent<Animator>().Play("Show", 0, 0f);
            }


            // Blocked while the bow tutorial is pending, since it appears only after a 1 second
            // delay.
            if (Input.GetKeyDown(KeyCode.E) && !_showBowTutorialOnClose) {
                activateUpgradeStation();
            }
        }
        else {
            UpgradePressE.gameObject.SetActive(false);
        }
    }

    void activateUpgradeStation() {
        // Set first so the refresh hides the labels and Update stops offering the prompt.
        _isHoldingPlayer = true;
        refreshUpgradeRobot();
        Singleton<InputManager>.Instance.SetCursorEnabled(true);
        Singleton<GameUIRoot>.Instance.SetEscMenuDisabled(true);

        RobotAnimator.SetBool("GrabPlayer", true);

        var deltaToRobot = Singleton<CharacterTracker>.Instance.GetPlayerTransform().position-transform.position;
        // Signed shortest turn from the robot's yaw to the direction of the player, in -180..180;
        // e.g. yaw 350 and target 10 give 20.
        var deltaAngle = Mathf.DeltaAngle(transform.eulerAngles.y, WorldQueries.GetRotationYFromDirection(deltaToRobot));

        RobotSpine.RotateTo(new Vector3(0f, deltaAngle), FacePlayerHash, onRotationComplete);

        // Registered once per activation, so each grab gets a single close callback.
        Singleton<GlobalEventManager>.Instance.AddEventListenerOnce(GlobalEvents.UpgradeUIClosed, onUpgradeUIClosed);
    }

    void onRotationComplete() {
        var player = Singleton<CharacterTracker>.Instance.GetPlayer();

        // Kinematic before parenting, so the rigidbody doesn't move the player while
        // MoveLocalToZero runs over MoveToHandTime.
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.transform.SetParent(PlayerHandParent);
        player.PlayGrabbedForUpgradeAnimation();

        var moveLocalToZero = player.gameObject.AddComponent<MoveLocalToZero>();
        moveLocalToZero.StartMoving(MoveToHandTime, null);

        RobotSpine.RotateTo(new Vector3(0f, 0f, 0f), FaceForwardHash, null);
    }

    public void ReparentPlayerCamera() {
        var player = Singleton<CharacterTracker>.Instance.GetPlayer();
        // onCameraMoved, which shows the upgrade UI, is passed as the callback for reaching
        // UpgradeCamera.
        player.ReparentCamera(UpgradeCamera, CameraMoveTime_Grab, onCameraMoved);
        player.PlayGrabbedForUpgradeCameraAnimation();
    }

    void onUpgradeUIClosed() {
        // With no pending upgrade animation the player is released now with the short release
        // time; otherwise the player stays held and the flag is consumed.
        if (!_playUpgradeAnimationOnUIClosed) {
            releasePlayerAndRestoreCamera(false);
        }
        else {
            RobotAnimator.Play("PerformUpgrade", 0, 0f);
            _playUpgradeAnimationOnUIClosed = false;
        }
    }

    void onCameraMoved() {
        Singleton<GameUIRoot>.Instance.UpgradeUI.Show();
    }

    void onUpgradeCompleted(UpgradeDescription upgrade) {
        // Clone upgrades don't queue the upgrade animation.
        if (!(upgrade is CloneUpgrade)) {
            _playUpgradeAnimationOnUIClosed = true;
        }

        if (upgrade.UpgradeType == UpgradeType.BowUnlock && !Singleton<SettingsManager>.Instance.HasSeenTutorialOverlayBow()) {
            _showBowTutorialOnClose = true;
        }
    }

    public void ReleasePlayerAfterUpgrade() {
        var player = Singleton<CharacterTracker>.Instance.GetPlayer();
        // The player's yaw is set to the negative of the station's yaw before the kick rollback.
        player.transform.eulerAngles = new Vector3(0f, -transform.eulerAngles.y, 0f);
        player.RollbackAsIfKicked();

        releasePlayerAndRestoreCamera(true);
        refreshUpgradeRobot();

        // Only Z is snapped to the station's Z, keeping X and Y.
        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z);
    }

    void releasePlayerAndRestoreCamera(bool performedUpgrade) {
        var player = Singleton<CharacterTracker>.Instance.GetPlayer();

        player.ClearCameraLookAtTarget();
        // performedUpgrade chooses CameraMoveTime_ReleaseAfterUpgrade over CameraMoveTime_Release.
        player.MovePlayerCameraBack(performedUpgrade ? CameraMoveTime_ReleaseAfterUpgrade : CameraMoveTime_Release);
        player.RestoreCameraAnimation();

        player.GetComponent<Rigidbody>().isKinematic = false;
        player.transform.SetParent(Singleton<WorldRoot>.Instance.transform);

        // Pitch and roll are cleared while the yaw is kept.
        player.transform.eulerAngles = new Vector3(0f, player.transform.eulerAngles.y, 0f);
        player.StopGrabbedForUpgradeAnimation();

        RobotAnimator.SetBool("GrabPlayer", false); 

        _isHoldingPlayer = false;
        refreshUpgradeRobot();

        Singleton<GameUIRoot>.Instance.SetEscMenuDisabled(false);

        // The tutorial is marked seen now but shown 1 second later, and the flag stays set until
        // then.
        if (_showBowTutorialOnClose) {
            Singleton<DelegateScheduler>.Instance.Schedule(showBowTutorial, 1f);
            Singleton<SettingsManager>.Instance.MarkTutorialOverlayBowSeen();
        }
    }

    void showBowTutorial() {
        _showBowTutorialOnClose = false;
        Singleton<GameUIRoot>.Instance.TutorialOverlayBow.Show();
    }
}
