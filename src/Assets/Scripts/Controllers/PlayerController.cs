/*
 * Turns the player's touches on the HUD, action bar and mini map into game actions, and keeps the
 * HUD, camera and music in step with the scenario. Awake subscribes to scenario events. When the
 * scenario is initiated, OnScenarioInitiated finds the faction, map and HUD and hooks up all UI
 * handlers. Placing a building takes a sequence of calls: OnElementSelect creates a hidden sample,
 * OnElementDrag and OnElementScroll move it, and OnElementDrop or a cancel handler removes it.
 * Tapping an existing element switches the action bar from construction buttons to per-element
 * action buttons until UnselectElement restores them.
 */
using System.Collections.Generic;

using UnityEngine;

// Game session controller of a player.
public class PlayerController : AObject
{
    // MemberData: scenario.{0}.player.location

    private const string WAVE_COMPLETED = "Wave {0} completed.";

    /// <summary>
    /// Used both as the seconds before GameOver runs and as how long the wave-completed message
    /// stays up.
    /// </summary>
    private const float DELAY = 2f;
    /// <summary>
    /// Seconds before the wave-completed message is shown.
    /// </summary>
    private const float NOTIFICATION_DELAY = .5f;
    /// <summary>
    /// Passed as both the first and the third argument of AddDeferredMessage for achievement
    /// messages.
    /// </summary>
    private const float ACHIVEMENT_DELAY = 4f;

    public Player player;
    public DynamicCamera dynamicCamera;
    public BuildingTool buildingTool;
    public BuildingGrid buildingGrid;
    public TargetSelection targetSelectionPrefab;

    // Assets for action buttons.
    public ActionBar.ElementAssets cancelButtonAsset;
    public ActionBar.ElementAssets repairButtonAsset;
    public ActionBar.ElementAssets destroyButtonAsset;
    public ActionBar.ElementAssets upgradeButtonAsset;
    /// <summary>
    /// Timer colour between phases; battlePhaseColor is used while a phase is running.
    /// </summary>
    public Color defaultPhaseColor = Color.blue;
    public Color battlePhaseColor = Color.red;

    // The size of a mini map in world coord system.
    public float miniMapSize = 50f;

    private Scenario scenario;
    private HUD hud;

    // Selected element.
    private InteractiveElement selectedElement;

    // Selected construction.
    private Construction selectedConstruction;

    /// <summary>
    /// Preview instance of the construction being placed; it only exists while selectedConstruction
    /// is non-null.
    /// </summary>
    private StructureSample constructionSample;

    /// <summary>
    /// Copied from the selected construction's resourcePointOnly flag. When true, drag and drop
    /// snap to map resource points instead of the building grid.
    /// </summary>
    private bool resourceRefinery;

    // Touch position where a structure sample was placed.
    private Vector3 previousLocation;
    private Map map;
    private Faction faction;
    private MiniMapAlertSystem alertSystem;
    private TargetSelection targetSelection;
    private FogOfWar fogOfWar;
    private SoundManager soundManager;

    /// <summary>
    /// Per-session key for the saved camera position, so each session restores its own view.
    /// </summary>
    private static string LOCATION
    {
        get { return string.Format("scenario.{0}.player.location", Scenario.session); }
    }

    #region Unity methods

    /// <summary>
    /// Subscribes before any Start runs, because Unity calls every scene object's Awake first. This
    /// guarantees the handler is in place when Scenario.Start raises onInitiated.
    /// </summary>
    void Awake()
    {
        // Handle scenario events.
        scenario = Scenario.Find();
        scenario.onInitiated += OnScenarioInitiated;
        scenario.onPhaseStarted += OnScenarioPhaseStarted;
        scenario.onPhaseCompleted += OnScenarioPhaseCompleted;
        scenario.onFinished += OnScenarioFinished;
        scenario.onSaved += OnScenarioSaved;

        alertSystem = MiniMapAlertSystem.Find();

        fogOfWar = FogOfWar.Find();

        AchievementsController achievementsController = AchievementsController.Find();
        if (achievementsController != null)
        {
            achievementsController.onAchievementCompleted += OnAchievementCompleted;
        }
    }

    /// <summary>
    /// Uses hud, which is only assigned in OnScenarioInitiated.
    /// </summary>
    private void OnAchievementCompleted(AchievementsController achievementsController, Achievement acievement)
    {
        hud.AddDeferredMessage(ACHIVEMENT_DELAY, acievement.description, ACHIVEMENT_DELAY, true);
    }

    #endregion

    #region Event handler methods

    /// <summary>
    /// Called once per session from Scenario.Init; loaded is true when the scenario was restored
    /// from PlayerPrefs rather than created.
    /// </summary>
    private void OnScenarioInitiated(Scenario scenario, bool loaded)
    {
        // Get main objects.
        faction = Faction.Find(tag);
        faction.onResourcesUpdated += OnFactionResourcesUpdated;
        map = Map.Find();
        hud = UIController.Find<HUD>();

        // Handle HUD events.
        hud.elementController.onElementSelect += OnElementSelect;
        hud.elementController.onElementDrag += OnElementDrag;
        hud.elementController.onElementScroll += OnElementScroll;
        hud.elementController.onElementDrop += OnElementDrop;
        hud.elementController.onElementDragCancel += OnElementDragCancel;
        hud.elementController.onElementSelectionCancel += OnElementSelectionCancel;
        hud.elementController.onElementTap += OnElementTap;
        hud.elementController.onSelectionCancel += OnSelectionCancel;
        hud.elementController.onTap += OnTap;
        hud.miniMapView.onTap += OnMapViewTap;

        // Setup HUD.
        hud.playerInfoBar.SetResources(faction.resources, false);
        hud.playerInfoBar.SetTimer(scenario.cooldown, defaultPhaseColor);
        // Converts fractional progress into a completed-wave count, e.g. progress 0.4 with 5
        // phases gives 2 of 5.
        hud.playerInfoBar.SetProgress(Mathf.RoundToInt(scenario.progress * scenario.phaseCount), scenario.phaseCount);
        dynamicCamera.SetElementController(hud.elementController);

        // Move camera on the loaded position.
        if (loaded)
        {
            // Only restores the camera for loaded sessions; a new session keeps the camera's scene
            // position.
            dynamicCamera.MoveTo(PlayerPrefsX.GetVector3(LOCATION), false);
        }

        // Create action bar.
        List<ActionBar.ElementAssets> elementAssets = new List<ActionBar.ElementAssets>();
        // Builds one action-bar element per construction, in BuildingTool index order. This order
        // is what lets the action-bar index map back to a construction in OnElementSelect and
        // UpdateStructureAvailability.
        for (int i = 0; i < buildingTool.constructionsCount; i++)
        {
            Construction construction = buildingTool.GetConstructionByIndex(i);
            elementAssets.Add(new ActionBar.ElementAssets(construction.title, construction.icon, construction.price));
        }
        hud.actionBar.onButtonClicked += OnActionBarButtonClicked;
        hud.actionBar.SetElementsAssets(elementAssets);
        hud.actionBar.SetElementsMode();

        // Handle pause screen events.
        hud.onPauseClicked += OnPauseClicked;
        hud.pauseMenuScreen.onResumeClicked += OnResumeClicked;
        hud.pauseMenuScreen.onSurrenderClicked += OnSurrenderClicked;
        hud.pauseMenuScreen.onSoundClicked += OnSoundClicked;
        hud.informationScreen.onDoneButtonClicked += OnInformationScreenDoneClicked;

        // Handle game over screen events.
        hud.gameOverScreen.onExitClicked += OnExitClicked;

        // Greys out constructions the starting resources cannot pay for.
        UpdateStructureAvailability();

        // Create target selection.
        targetSelection = targetSelectionPrefab.Instantiate(position, rotation);
        // The single target-selection instance is reused for every selection and stays hidden
        // while nothing is selected.
        targetSelection.Hide();

        // Setup SoundManager.  
        soundManager = SoundManager.Find();
        soundManager.SetGameTheme();
        Game.InitAudioListaner();
        hud.pauseMenuScreen.SetSoundMode(Game.sound);

        // Subscribe to the main base's events for updating the building area.
        scenario.mainBase.onLevelUpdated += OnMainBaseLevelUpdated;
        scenario.mainBase.onDestroyed += OnMainBaseDestroyed;
        // Set building area to building grid.
        buildingGrid.SetBuildingAreaSize(scenario.mainBase.buildingArea);

        TutorialManager tutorialManager = TutorialManager.Find();
        if (tutorialManager != null)
        {
            tutorialManager.onStageShowInformation += OnTutorialStageShowInformation;
            tutorialManager.Init();
        }
    }

    /// <summary>
    /// Cancels any placement in progress, the same way a drag cancel does, before pausing and
    /// showing the tutorial text.
    /// </summary>
    private void OnTutorialStageShowInformation(TutorialManager tutorialManager, string[] texts)
    {
        if (selectedConstruction != null)
        {
            constructionSample.Remove();
            selectedConstruction = null;
            buildingGrid.showBuildingBorder = false;
            hud.actionBar.ReleaseElements();
        }
        Game.SetPause(true);
        hud.informationScreen.Show(texts);
        soundManager.SetPauseTheme();
    }

    /// <summary>
    /// Resumes play and picks the battle theme only if a phase is still running.
    /// </summary>
    private void OnInformationScreenDoneClicked(InformationScreen informationScreen)
    {
        Game.SetPause(false);
        informationScreen.Close();

        if (scenario.activePhase != null)
        {
            soundManager.SetBattleTheme();
        }
        else
        {
            soundManager.SetGameTheme();
        }
    }

    /// <summary>
    /// The building grid area follows the main base level, so upgrading the base enlarges where
    /// structures may be placed.
    /// </summary>
    private void OnMainBaseLevelUpdated(MainBase mainBase)
    {
        buildingGrid.SetBuildingAreaSize(mainBase.buildingArea);
    }

    /// <summary>
    /// Scenario also listens to this event and finishes the game; here the camera is moved to where
    /// the base stood.
    /// </summary>
    private void OnMainBaseDestroyed(Target mainBase)
    {
        mainBase.onDestroyed -= OnMainBaseDestroyed;

        // Fixing camera position on the last position of the main base.
        dynamicCamera.MoveTo(mainBase.position, true);
    }

    private void OnScenarioPhaseStarted(Scenario scenario, Phase phase)
    {
        hud.playerInfoBar.SetTimer(phase.cooldown, battlePhaseColor);
        soundManager.SetBattleTheme();
    }

    /// <summary>
    /// Scenario has already incremented phaseIndex and recomputed cooldown before raising this
    /// event. After the first wave, for example, the bar shows 1 and the message reads "Wave 1
    /// completed."
    /// </summary>
    private void OnScenarioPhaseCompleted(Scenario scenario, Phase phase)
    {
        if (scenario.progress < 1f)
        {
            hud.playerInfoBar.SetProgress(scenario.phaseIndex, scenario.phaseCount);
        }
        else
        {
            // Once progress reaches 1 the bar is pinned to full.
            hud.playerInfoBar.SetProgress(scenario.phaseCount, scenario.phaseCount);
        }

        hud.playerInfoBar.SetTimer(scenario.cooldown, defaultPhaseColor);

        soundManager.SetGameTheme();

        hud.AddDeferredMessage(NOTIFICATION_DELAY, string.Format(WAVE_COMPLETED, scenario.phaseIndex), DELAY, false);
    }

    /// <summary>
    /// Written to PlayerPrefs immediately, whereas Scenario only caches its own data until the app
    /// pauses or quits.
    /// </summary>
    private void OnScenarioSaved(Scenario scenario)
    {
        PlayerPrefsX.SetVector3(LOCATION, dynamicCamera.position);
    }

    private void OnScenarioFinished(Scenario scenario, bool victory)
    {
        hud.Hide();

        // Invoked by method name, so renaming GameOver requires changing this string too.
        Invoke("GameOver", DELAY);
        soundManager.SetGameOverTheme(DELAY);
    }

    private void OnExitClicked(GameOverScreen gameOverScreen)
    {
        hud.loadingScreen.Show();
        Game.LoadMainMenu();
    }

    /// <summary>
    /// Pauses first, then shows the end screen with the session statistics and the player's battle
    /// results.
    /// </summary>
    public void GameOver()
    {
        soundManager.Play(SoundManager.Sound.GameOver);

        // Pause game.
        Game.SetPause(true);

        hud.gameOverScreen.Show(
            scenario.statistics.buildings,
            scenario.statistics.resources,
            scenario.statistics.targets,
            Player.battleRank + 1,
            player.progress,
            player.AddBattleExperience(scenario.progress)
            );
    }

    /// <summary>
    /// Unpauses before finishing, so the finish sequence and the delayed GameOver call run
    /// normally.
    /// </summary>
    private void OnSurrenderClicked(PauseMenuScreen pauseMenuScreen)
    {
        Game.SetPause(false);
        pauseMenuScreen.Close();
        scenario.Finish(false);
    }

    private void OnSoundClicked(PauseMenuScreen pauseMenuScreen)
    {
        var sound = !Game.sound;
        Game.sound = sound;
        pauseMenuScreen.SetSoundMode(sound);
    }

    private void OnResumeClicked(PauseMenuScreen pauseMenuScreen)
    {
        Game.SetPause(false);
        pauseMenuScreen.Close();
        if (scenario.activePhase != null)
        {
            soundManager.SetBattleTheme();
        }
        else
        {
            soundManager.SetGameTheme();
        }
    }

    private void OnPauseClicked(HUD hud)
    {
        Game.SetPause(true);
        hud.pauseMenuScreen.Show();
        soundManager.SetPauseTheme();
    }

    /// <summary>
    /// Maps a mini-map point into the controller's local space and then into world space. For
    /// example, with miniMapSize 50, point (0.5, -0.2) becomes local (25, y, -10). If the alert
    /// system reports an alert near the target, the camera goes to the alert instead.
    /// </summary>
    private void OnMapViewTap(MiniMapView miniMapView, Vector3 point)
    {
        Vector3 localTarget = new Vector3(point.x * miniMapSize, position.y, point.y * miniMapSize);
        Vector3 worldTarget = goTransform.TransformPoint(localTarget);

        Vector3 alertLocation = Vector3.zero;
        if (alertSystem.CheckAlertLocation(worldTarget, ref alertLocation))
        {
            dynamicCamera.MoveTo(alertLocation, true);
        }
        else
        {
            dynamicCamera.MoveTo(worldTarget, true);
        }
    }

    /// <summary>
    /// Button indices depend on the layout set in OnElementTap: with an upgrade there are three
    /// buttons (repair, upgrade, destroy), without one there are two (repair, destroy).
    /// </summary>
    private void OnActionBarButtonClicked(ActionBar actionBar, int buttonIndex)
    {
        Structure structure = selectedElement as Structure;
        if (structure != null)
        {
            switch (buttonIndex)
            {
                case 0: // Repair
                    UnselectElement();
                    if (structure.repairable)
                    {
                        structure.Repair(true);
                        soundManager.Play(SoundManager.Sound.ConstructionRepair, structure.position);
                    }
                    break;
                case 1: // Upgrade
                    UnselectElement();
                    if (structure.upgrade != null)
                    {
                        if (faction.Payment(structure.upgrade.price))
                        {
                            structure.Upgrade();
                            soundManager.Play(SoundManager.Sound.ConstructionUpgarde, structure.position);
                        }
                    }
                    else
                    {
                        // With no upgrade, the second button is destroy, so index 1 explodes the
                        // structure.
                        structure.Explose();
                    }
                    break;
                case 2: // Destroy
                    UnselectElement();
                    structure.Explose();
                    break;
            }
        }
        else
        {
            // A selected construction only shows a cancel button; pressing it refunds the
            // construction and removes it.
            Construction construction = selectedElement as Construction;
            if (construction != null)
            {
                faction.Income(construction.refund);
                construction.Explose();
                soundManager.Play(SoundManager.Sound.ConstructionRefund);
            }
        }
    }

    /// <summary>
    /// Refreshes whichever button set is currently shown: construction buttons in Elements mode,
    /// otherwise the selected element's action buttons.
    /// </summary>
    private void OnFactionResourcesUpdated(Faction faction, int resources)
    {
        hud.playerInfoBar.SetResources(resources, true);

        if (hud.actionBar.mode == ActionBar.Mode.Elements)
        {
            UpdateStructureAvailability();
        }
        else
        {
            UpdateActionAvailability();
        }
    }

    /// <summary>
    /// Disables each construction button whose price fails Payment(price, true); this call is used
    /// wherever nothing is bought yet.
    /// </summary>
    private void UpdateStructureAvailability()
    {
        for (int i = 0; i < buildingTool.constructionsCount; i++)
        {
            Construction construction = buildingTool.GetConstructionByIndex(i);
            hud.actionBar.SetElementDisable(i, !faction.Payment(construction.price, true));
        }
    }

    /// <summary>
    /// The disable arrays must match the button counts set in OnElementTap, in the same order. The
    /// single cancel button of a construction is never disabled.
    /// </summary>
    private void UpdateActionAvailability()
    {
        Structure structure = selectedElement as Structure;
        if (structure != null)
        {
            if (structure.upgrade != null)
            {
                hud.actionBar.SetElementsDisable(new bool[] 
                { 
                    !structure.repairable,
                    !faction.Payment(structure.upgrade.price, true),
                    !structure.destroyable
                });
            }
            else
            {
                hud.actionBar.SetElementsDisable(new bool[]
                    { 
                        !structure.repairable,
                        !structure.destroyable
                    });
            }
        }
        else
        {
            Construction construction = selectedElement as Construction;
            if (construction != null)
            {
                hud.actionBar.SetElementsDisable(new bool[]
                    { 
                        false
                    });
            }
        }
    }

    /// <summary>
    /// Does nothing when nothing is selected. Otherwise it unhooks the event handlers added in
    /// OnElementTap, returns the bar to construction buttons and hides the selection marker.
    /// </summary>
    private void UnselectElement()
    {
        if (selectedElement != null)
        {
            Structure structure = selectedElement as Structure;
            if (structure != null)
            {
                structure.onStatusUpdated -= OnSelectedStructureStatusUpdated;
                structure.onDestroyed -= OnSelectedElementDestroyed;
                structure.SetSelect(false);
            }
            else
            {
                // Only Structure and Construction are ever stored in selectedElement, so this cast
                // is the remaining case.
                Construction construction = selectedElement as Construction;
                construction.onDestroyed -= OnSelectedElementDestroyed;
            }
            selectedElement = null;

            hud.actionBar.SetElementsMode();

            // Resources may have changed while action buttons were shown, so construction
            // availability is recomputed.
            UpdateStructureAvailability();

            targetSelection.Hide();
        }
    }

    private void OnTap(Vector3 point)
    {
        UnselectElement();
    }

    /// <summary>
    /// Always clears the previous selection first. Barrels are collected immediately instead of
    /// being selected.
    /// </summary>
    private void OnElementTap(InteractiveElement element)
    {
        UnselectElement();

        Structure structure = element as Structure;
        if (structure != null)
        {
            // Listening for destruction and status changes keeps the action buttons valid and
            // clears the selection if the element dies.
            structure.onDestroyed += OnSelectedElementDestroyed;
            structure.onStatusUpdated += OnSelectedStructureStatusUpdated;
            structure.SetSelect(true);
            selectedElement = structure;

            // Create target selection.
            targetSelection.SelectElement(structure);

            if (structure.upgrade != null)
            {
                // The shared upgrade button asset is rewritten per structure, so it always shows
                // the current structure's upgrade icon and price.
                upgradeButtonAsset.icon = structure.upgrade.icon;
                upgradeButtonAsset.price = structure.upgrade.price;
                hud.actionBar.SetButtonMode(new ActionBar.ElementAssets[] { repairButtonAsset, upgradeButtonAsset, destroyButtonAsset });
            }
            else
            {
                hud.actionBar.SetButtonMode(new ActionBar.ElementAssets[] { repairButtonAsset, destroyButtonAsset });
            }
            UpdateActionAvailability();
            soundManager.Play(SoundManager.Sound.SelectElement);
        }
        else
        {
            Construction construction = element as Construction;
            if (construction != null)
            {
                construction.onDestroyed += OnSelectedElementDestroyed;
                selectedElement = construction;

                // Create target selection.
                targetSelection.SelectElement(construction);

                hud.actionBar.SetButtonMode(new ActionBar.ElementAssets[] { cancelButtonAsset });
                UpdateActionAvailability();
                soundManager.Play(SoundManager.Sound.SelectElement);
            }
            else
            {
                Barrel barrel = element as Barrel;
                if (barrel != null)
                {
                    faction.Income(barrel.amount);
                    barrel.Take();
                    soundManager.Play(SoundManager.Sound.PickUpResources, barrel.position);
                }
            }
        }
    }

    private void OnSelectedElementDestroyed(Target target)
    {
        UnselectElement();
    }

    private void OnSelectedStructureStatusUpdated(Structure structure)
    {
        UpdateActionAvailability();
    }

    /// <summary>
    /// Abandons placement: the sample is removed and the action-bar element is released without
    /// charging anything.
    /// </summary>
    private void OnElementDragCancel(UIInteractiveElement element)
    {
        if (selectedConstruction != null)
        {
            constructionSample.Remove();
            selectedConstruction = null;
            buildingGrid.showBuildingBorder = false;
            hud.actionBar.ReleaseElements();
        }
    }

    private void OnElementSelectionCancel(InteractiveElement element)
    {
        if (selectedConstruction != null)
        {
            constructionSample.Remove();
            selectedConstruction = null;
            buildingGrid.showBuildingBorder = false;
            hud.actionBar.ReleaseElements();
        }
    }

    private void OnSelectionCancel(InteractiveElementController element)
    {
        UnselectElement();
    }

    /// <summary>
    /// Charges only when the drop succeeds. The ConstructionError sound plays when no construction
    /// was placed. In every case the sample is removed and placement ends.
    /// </summary>
    private void OnElementDrop(UIInteractiveElement element, Vector3 point)
    {
        if (selectedConstruction != null)
        {
            bool dropCancel = true;
            if (resourceRefinery)
            {
                // A resource-point building is placed at the point's own position rather than at
                // the drop point.
                List<ResourcesPoint> resourcesPoints = map.resourcesPoints;
                for (int i = 0; i < resourcesPoints.Count; i++)
                {
                    ResourcesPoint resourcesPoint = resourcesPoints[i];
                    if (resourcesPoint.Available(point) && buildingGrid.CheckBuildingArea(resourcesPoint.position, resourcesPoint.size))
                    {
                        if (faction.Payment(selectedConstruction.price))
                        {
                            OilTowerConstruction oilTower = selectedConstruction.Instantiate<OilTowerConstruction>(resourcesPoint.position, Quaternion.identity);
                            oilTower.Init();
                            resourcesPoint.SetConstruction(oilTower);

                            soundManager.Play(SoundManager.Sound.StartConstruction, oilTower.position);

                            dropCancel = false;
                        }
                        else
                        {
                            // Stops searching once the faction cannot pay.
                            break;
                        }
                    }
                }
            }
            else
            {
                // Snaps the drop point to the grid and requires both a free area and a position
                // within range.
                Vector3 worldPoint = buildingGrid.CorrectWorldPoint(point);
                Vector2 structureSize = constructionSample.size;
                if (buildingGrid.CheckBuildingArea(worldPoint, structureSize) && buildingGrid.CheckRange(worldPoint, structureSize))
                {
                    // Constructions marked visibleOnly can only be placed on spots the fog of war
                    // shows as visible.
                    if (!selectedConstruction.visibleOnly || fogOfWar.CheckVisibility(worldPoint))
                    {
                        if (faction.Payment(selectedConstruction.price))
                        {
                            var construction = selectedConstruction.Instantiate<Construction>(worldPoint, Quaternion.identity);
                            construction.Init();

                            soundManager.Play(SoundManager.Sound.StartConstruction, construction.position);

                            dropCancel = false;
                        }
                    }
                }
            }
            if (dropCancel)
            {
                soundManager.Play(SoundManager.Sound.ConstructionError);
            }
            constructionSample.Remove();
            selectedConstruction = null;
            buildingGrid.showBuildingBorder = false;
            hud.actionBar.ReleaseElements();
        }
    }

    /// <summary>
    /// Pans the camera during a drag and marks the sample disabled. Setting previousLocation here
    /// means a following drag over the same grid cell is skipped, so the sample stays disabled
    /// until the pointer moves to another cell.
    /// </summary>
    private void OnElementScroll(UIInteractiveElement element, Vector3 vector, Vector3 point)
    {
        if (selectedConstruction != null)
        {
            Vector3 localDelta = goTransform.TransformVector(new Vector3(vector.x, 0, vector.y));
            dynamicCamera.MoveTo(dynamicCamera.position + localDelta, true);

            // Update structure sample.
            constructionSample.disable = true;
            previousLocation = buildingGrid.CorrectWorldPoint(point);
            constructionSample.SetLocation(point);
        }
    }

    private void OnElementDrag(UIInteractiveElement element, Vector3 point)
    {
        if (selectedConstruction != null)
        {
            // Update structure sample.
            Vector3 worldPoint = buildingGrid.CorrectWorldPoint(point);
            // Skips the work while the snapped point stays in the same grid cell.
            if (worldPoint != previousLocation)
            {
                previousLocation = worldPoint;

                if (resourceRefinery)
                {
                    List<ResourcesPoint> resourcesPoints = map.resourcesPoints;
                    for (int i = 0; i < resourcesPoints.Count; i++)
                    {
                        ResourcesPoint resourcesPoint = resourcesPoints[i];
                        // Snaps to the first available resource point and returns early, so the
                        // fallback below only runs when none fits.
                        if (resourcesPoint.Available(point) && buildingGrid.CheckBuildingArea(resourcesPoint.position, resourcesPoint.size))
                        {
                            constructionSample.SetLocation(resourcesPoint.position);
                            constructionSample.disable = false;
                            constructionSample.show = true;
                            return;
                        }
                    }
                    // Away from any resource point, the sample follows the pointer but is shown as
                    // disabled.
                    constructionSample.disable = true;
                    if (!constructionSample.show)
                    {
                        constructionSample.show = true;
                        constructionSample.SetLocation(worldPoint, false);
                    }
                    else
                    {
                        constructionSample.SetLocation(worldPoint);
                    }
                }
                else
                {
                    // The first move after selection shows the sample, which OnElementSelect
                    // created hidden.
                    if (!constructionSample.show)
                    {
                        constructionSample.show = true;
                        constructionSample.SetLocation(worldPoint, false);
                    }
                    else
                    {
                        constructionSample.SetLocation(worldPoint);
                    }

                    if (buildingGrid.CheckBuildingArea(worldPoint, constructionSample.size) && buildingGrid.CheckRange(worldPoint, constructionSample.size))
                    {
                        // The sample is enabled only if area and range checks pass and, for
                        // visibleOnly constructions, the point is also visible through the fog of
                        // war.
                        constructionSample.disable = selectedConstruction.visibleOnly ? !fogOfWar.CheckVisibility(worldPoint) : false;
                    }
                    else
                    {
                        constructionSample.disable = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts placement only if the construction is affordable; otherwise selectedConstruction is
    /// reset to null. A second select while placing only hides the sample.
    /// </summary>
    private void OnElementSelect(UIInteractiveElement element, Vector3 point)
    {
        if (selectedConstruction == null)
        {
            selectedConstruction = buildingTool.GetConstructionByIndex(hud.actionBar.GetElementIndex(element));
            if (selectedConstruction != null)
            {
                if (faction.Payment(selectedConstruction.price, true))
                {
                    previousLocation = buildingGrid.CorrectWorldPoint(point);
                    // The sample is created at the origin and then moved to the snapped touch
                    // point.
                    constructionSample = selectedConstruction.sample.Instantiate(Vector3.zero, Quaternion.identity);
                    constructionSample.SetLocation(buildingGrid.CorrectWorldPoint(point), false);
                    constructionSample.show = false;

                    resourceRefinery = selectedConstruction.resourcePointOnly;

                    hud.actionBar.SelectElement(element);
                    soundManager.Play(SoundManager.Sound.SwitchElement);

                    buildingGrid.showBuildingBorder = true;
                }
                else
                {
                    selectedConstruction = null;
                }
            }
        }
        else
        {
            constructionSample.show = false;
        }
    }

    #endregion
}
