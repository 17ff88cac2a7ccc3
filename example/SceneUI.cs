/*
 * Builds the Canvas as a GameObject tree with one panel each for the title, game, result and debug
 * screens, each holding labels, buttons, number displays and nested sub-panels. Each builder first
 * creates the child objects, then adds the panel or sub-panel component and hands it those
 * children through Set, keyed by string names that must stay spelled exactly as written, including
 * odd ones such as centeringIimages. BuildCanvas keeps the four panels in a static field that
 * BuildManagers later passes to GUIManagerEx, so it must run first. Sub-panel arrays are
 * positional and must keep the order noted at each one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The Canvas: the title, game, result and debug panels with their sub-panels.
    public static partial class Scene
    {
        /// <summary>
        /// Null until BuildCanvas runs; read by BuildManagers.
        /// </summary>
        static GUIPanelBase[] panels;

        static void BuildCanvas(GameObject root)
        {
            // sizeDelta fixes the canvas rectangle at 1280 by 720.
            GameObject canvas = UI("Canvas", root, typeof(Canvas));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
            // The title, game, result and debug panels, in that order, become GUIManagerEx's
            // panels array.
            panels = new GUIPanelBase[] { BuildTitle(canvas), BuildGamePanel(canvas), BuildResult(canvas), BuildDebug(canvas) };
        }

        /// <summary>
        /// Creates a named child and adds the given component; the cast throws unless type is
        /// SubPanelBase or derives from it.
        /// </summary>
        static SubPanelBase SubPanel(GameObject parent, string name, Type type)
        {
            return (SubPanelBase)UI(name, parent).AddComponent(type);
        }

        static TitlePanel BuildTitle(GameObject canvas)
        {
            GameObject go = UI("TitlePanel", canvas);
            Label(go, "Logo", "Tap to start");
            // These three buttons sit directly on the title panel, not inside any sub-panel, and
            // are handed to TitlePanel separately below.
            GameObject everyPlay = Btn(go, "EveryPlayButton", "Videos").gameObject;
            GameObject achievement = Btn(go, "AchievementButton", "Achievements").gameObject;
            GameObject quit = Btn(go, "QuitGameButton", "Quit").gameObject;

            // Main is a plain SubPanelBase holding the title's four navigation buttons.
            SubPanelBase main = SubPanel(go, "Main", typeof(SubPanelBase));
            Btn(main.gameObject, "OptionButton", "Options");
            Btn(main.gameObject, "DriverButton", "Bikes and riders");
            Btn(main.gameObject, "CreditButton", "Credits");
            Btn(main.gameObject, "AchieveButton", "Achievements");

            SubPanelBase achieve = SubPanel(go, "Achieve", typeof(AchieveSubPanel));
            Label(achieve.gameObject, "Caption", "Achievements");
            Btn(achieve.gameObject, "CloseButton", "Close");

            SubPanelBase credit = SubPanel(go, "Credit", typeof(CreditSubPanel));
            Label(credit.gameObject, "Caption", "Credits");
            Btn(credit.gameObject, "CloseButton", "Close");

            // Their own helpers build these two, and each helper returns the component that fills
            // slot 3 or 4 of the array.
            SubPanelBase option = BuildOption(go);
            SubPanelBase driver = BuildDriver(go);

            // A plain SubPanelBase carries the EveryplayPanel beside it on the same object.
            SubPanelBase everyPlaySub = SubPanel(go, "EveryPlay", typeof(SubPanelBase));
            everyPlaySub.gameObject.AddComponent<EveryplayPanel>();
            Label(everyPlaySub.gameObject, "Caption", "Everyplay");
            Btn(everyPlaySub.gameObject, "CloseButton", "Close");

            SubPanelBase versionUp = SubPanel(go, "VersionUp", typeof(VersionUpSubPanel));
            Label(versionUp.gameObject, "Caption", "A new version is out. Update now?");
            Btn(versionUp.gameObject, "YesButton", "Yes");
            Btn(versionUp.gameObject, "NoButton", "No");

            // Added only after every sub-panel exists, so each reference handed to it is already
            // built.
            TitlePanel title = go.AddComponent<TitlePanel>();
            // In TitlePanel.SubPanelEmum order.
            Set(title, "subPanels", new SubPanelBase[] { main, achieve, credit, option, driver, everyPlaySub, versionUp });
            Set(title, "everyPlayButton", everyPlay);
            Set(title, "achievementButton", achievement);
            Set(title, "quitGameButton", quit);
            return title;
        }

        static SubPanelBase BuildOption(GameObject title)
        {
            // Option is made as a plain UI object, not through SubPanel, and gets its
            // OptionSubPanel at the end, once its own three sub-panels exist; it is a sub-panel of
            // the title that holds nested ones.
            GameObject go = UI("Option", title);
            SubPanelBase main = SubPanel(go, "OptionMain", typeof(SubPanelBase));
            Btn(main.gameObject, "SerialIDButton", "Serial code");
            Btn(main.gameObject, "CreditButton", "Credits");
            Btn(main.gameObject, "CloseButton", "Close");

            // The serial-code page gets an input field, a send button and a dialog with message
            // text and an OK button; the dialog text starts empty.
            SerialIDSubPanel serial = (SerialIDSubPanel)SubPanel(go, "SerialID", typeof(SerialIDSubPanel));
            InputField input = UI("SerialIDInput", serial.gameObject).AddComponent<InputField>();
            Btn(serial.gameObject, "SendButton", "Send");
            GameObject dialog = UI("Dialog", serial.gameObject);
            Text dialogText = Label(dialog, "DialogText", "");
            Btn(dialog, "OKButton", "OK");
            Set(serial, "serialIDInput", input);
            Set(serial, "Dialog", dialog);
            Set(serial, "DialogText", dialogText);

            // This nested credit page is separate from the title's own Credit sub-panel.
            SubPanelBase credit = SubPanel(go, "OptionCredit", typeof(CreditSubPanel));
            Label(credit.gameObject, "Caption", "Credits");

            OptionSubPanel option = go.AddComponent<OptionSubPanel>();
            // In OptionSubPanel.OptionSubPanelEnum order.
            Set(option, "subPanels", new SubPanelBase[] { main, serial, credit });
            return option;
        }

        static SubPanelBase BuildDriver(GameObject title)
        {
            // Driver is a plain SubPanelBase with a PlayerParamGUI on the same object and two
            // parameter cards, one for a bike and one for a rider.
            SubPanelBase driver = SubPanel(title, "Driver", typeof(SubPanelBase));
            driver.gameObject.AddComponent<PlayerParamGUI>();
            ParamCard(driver.gameObject, "BikeCard", "Basic Bike");
            ParamCard(driver.gameObject, "RiderCard", "Rider");

            // Built directly with its CanvasRenderer, Image and Button; PlayerDecideButton on the
            // same object gets its price label, its locked label and two state images, all
            // children of it.
            GameObject decideGo = UI("DecideButton", driver.gameObject, typeof(CanvasRenderer), typeof(Image), typeof(Button));
            PlayerDecideButton decide = decideGo.AddComponent<PlayerDecideButton>();
            Set(decide, "buttonText", Label(decideGo, "PriceText", "Buy"));
            Set(decide, "lockedCannotBuy", Label(decideGo, "LockedText", "Locked").gameObject);
            Set(decide, "SelectableImage", Picture(decideGo, "Selectable"));
            Set(decide, "DecidedImage", Picture(decideGo, "Decided"));
            Btn(driver.gameObject, "CloseButton", "Close");
            return driver;
        }

        /// <summary>
        /// A card has a thumbnail, a name, three rows of lights for speed, handling and riding, and
        /// a flash image, all handed to a PlayerParamItem.
        /// </summary>
        static void ParamCard(GameObject parent, string name, string paramName)
        {
            GameObject go = UI(name, parent);
            Image thumbnail = Picture(go, "Thumbnail");
            Text nameText = Label(go, "Name", paramName);
            ParamRedLight speed = RedLights(go, "SpeedLight");
            ParamRedLight handling = RedLights(go, "HandlingLight");
            ParamRedLight riding = RedLights(go, "RidingLight");
            Image flash = Picture(go, "Flash");
            PlayerParamItem item = go.AddComponent<PlayerParamItem>();
            Set(item, "thumbnail", thumbnail);
            Set(item, "nameText", nameText);
            Set(item, "speedLight", speed);
            Set(item, "handlingLight", handling);
            Set(item, "ridingLight", riding);
            Set(item, "flashImage", flash);
            // The flash curve rises from 0 at time 0 to 1 at time 0.5 and falls back to 0 at time
            // 1.
            Set(item, "flashAlphaCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
            // Set directly rather than through Set: the name matches the label, Sprite is whatever
            // the thumbnail Image holds right now, the card is unlocked and all three parameters
            // are 1.
            item.info = new PlayerParamInfo { Name = paramName, Sprite = thumbnail.sprite, LockedSprite = Art("Locked"), Locked = false, Param1 = 1, Param2 = 1, Param3 = 1 };
        }

        static ParamRedLight RedLights(GameObject parent, string name)
        {
            GameObject go = UI(name, parent);
            GameObject[] lights = new GameObject[5];
            // Lights[i] is the child named Light i, so the array order follows the names Light0 to
            // Light4.
            for (int i = 0; i < lights.Length; i++) lights[i] = Picture(go, "Light" + i).gameObject;
            ParamRedLight red = go.AddComponent<ParamRedLight>();
            red.Lights = lights;
            return red;
        }

        static GamePanel BuildGamePanel(GameObject canvas)
        {
            GameObject go = UI("GamePanel", canvas);
            // Commands.Show prints these three displays by spelling their digit sprites.
            NumericToImageUGUI distance = Number(go, "Distance");
            NumericToImageUGUI lovePoint = Number(go, "LovePoint");
            NumericToImageUGUI bestScore = Number(go, "BestScore");
            GameObject meter = UI("SpeedMeter", go);
            // Commands.Show finds the needle by the name SpeedNeedle to print its angle, so the
            // object must keep that name.
            GameObject needle = Picture(meter, "SpeedNeedle").gameObject;
            GameObject pad = UI("VirtualPad", go);
            GameObject leftArrow = Picture(pad, "LeftArrow").gameObject;
            GameObject rightArrow = Picture(pad, "RightArrow").gameObject;
            Btn(go, "LeftButton", "Left");
            Btn(go, "RightButton", "Right");
            Btn(go, "DriftButton", "Drift");
            Btn(go, "PauseButton", "Pause");
            Btn(go, "RetryButton", "Retry");

            PauseSubPanel pause = (PauseSubPanel)SubPanel(go, "PauseSubPanel", typeof(PauseSubPanel));
            GameObject pauseParent = UI("PauseParent", pause.gameObject);
            Label(pauseParent, "Caption", "Pause");
            Btn(pauseParent, "ResumeButton", "Resume");
            Btn(pauseParent, "RetryButton", "Retry");
            Btn(pauseParent, "GiveUpButton", "Give up");
            GameObject countDown = UI("CountDownParent", pause.gameObject);
            GameObject[] counts = new GameObject[4];
            // Count0 reads GO! and Count1 to Count3 read their own digits, so CountText[i] is the
            // label for count i.
            for (int i = 0; i < counts.Length; i++) counts[i] = Label(countDown, "Count" + i, i == 0 ? "GO!" : i.ToString()).gameObject;
            Set(pause, "PauseParent", pauseParent);
            Set(pause, "CountDownParent", countDown);
            Set(pause, "CountText", counts);

            GamePanel panel = go.AddComponent<GamePanel>();
            Set(panel, "distanceImageNum", distance);
            Set(panel, "SpeedNeedle", needle);
            Set(panel, "VirtualPad", pad);
            Set(panel, "lovePointText", lovePoint);
            Set(panel, "bestScoreText", bestScore);
            Set(panel, "leftArrow", leftArrow);
            Set(panel, "rightArrow", rightArrow);
            Set(panel, "pausePanel", pause);
            return panel;
        }

        static ResultPanel BuildResult(GameObject canvas)
        {
            GameObject go = UI("ResultPanel", canvas);
            GameObject[] letterBox = { Picture(go, "LetterBoxTop").gameObject, Picture(go, "LetterBoxBottom").gameObject };
            GameObject[] centering = { Picture(go, "CenterLeft").gameObject, Picture(go, "CenterRight").gameObject };
            // The 480 by 270 frame holds the RawImage handed to the panel as screenShotImage.
            RectTransform screenshotParent = (RectTransform)UI("ScreenShotFrame", go).transform;
            screenshotParent.sizeDelta = new Vector2(480, 270);
            RawImage screenShot = UI("ScreenShot", screenshotParent.gameObject, typeof(CanvasRenderer)).AddComponent<RawImage>();
            NumericToImageUGUI distance = Number(go, "Distance");
            NumericToImageUGUI lovePoint = Number(go, "LovePoint");
            NumericToImageUGUI bestDistance = Number(go, "BestDistance");
            NumericToImageUGUI garekiRemain = Number(go, "GarekiRemain");
            // An empty parent with a CanvasRaycastFilter, handed to the panel as
            // lovePointAnimParent.
            GameObject lovePointAnimParent = UI("LovePointAnimParent", go, typeof(CanvasRaycastFilter));

            // The sub-panels, in ResultSubPanelEnum order (3 has no name there).
            GameObject mainGo = UI("Main", go);
            // Main holds the movie gift, free gift and Gatya rows, two share buttons and the title
            // and retry buttons; ResultMainSubPanel is added once they all exist.
            GameObject movieGiftParent = UI("MovieGift", mainGo);
            Button movieGiftButton = Btn(movieGiftParent, "MovieGiftButton", "Watch a movie for 200 pt");
            RectTransform freeGiftParent = (RectTransform)UI("FreeGift", mainGo).transform;
            Button freeGiftButton = Btn(freeGiftParent.gameObject, "FreeGiftButton", "");
            // The free gift and Gatya buttons start with empty captions; [0] takes the first Text
            // under each button, inactive ones included, and needs at least one to exist.
            Text freeGiftText = freeGiftButton.GetComponentsInChildren<Text>(true)[0];
            RectTransform gatyaParent = (RectTransform)UI("Gatya", mainGo).transform;
            Button gatyaButton = Btn(gatyaParent.gameObject, "GatyaButton", "");
            Text gatyaText = gatyaButton.GetComponentsInChildren<Text>(true)[0];
            GameObject shareSNS = Btn(mainGo, "ShareSNSButton", "Share").gameObject;
            GameObject shareVideo = Btn(mainGo, "ShareVideoButton", "Share video").gameObject;
            Btn(mainGo, "BackTitleButton", "Title");
            Btn(mainGo, "RetryButton", "Retry");
            SubPanelBase main = mainGo.AddComponent<ResultMainSubPanel>();

            GatyaSubPanel gatya = (GatyaSubPanel)SubPanel(go, "GatyaSubPanel", typeof(GatyaSubPanel));
            // GatyaUI holds the Animator handed to GatyaSubPanel as anim, and a
            // GatyaUIEventTrigger beside it that points back to that sub-panel.
            GameObject gatyaUI = UI("GatyaUI", gatya.gameObject, typeof(Animator));
            Set(gatyaUI.AddComponent<GatyaUIEventTrigger>(), "director", gatya);
            Label(gatyaUI, "Caption", "Tap the screen");
            Btn(gatya.gameObject, "TapScreen", "Tap");
            Set(gatya, "anim", gatyaUI.GetComponent<Animator>());

            SubPanelBase review = SubPanel(go, "Review", typeof(ReviewSubPanel));
            Label(review.gameObject, "Caption", "Enjoying the game? Please review it.");
            Btn(review.gameObject, "ReviewButton", "Review");
            Btn(review.gameObject, "LaterButton", "Later");
            Btn(review.gameObject, "NeverButton", "Never");

            // An empty sub-panel holds slot 3, so the direction sub-panel lands at index 4.
            SubPanelBase sub3 = SubPanel(go, "SubPanel3", typeof(SubPanelBase));

            SubPanelBase direction = BuildResultDirection(go);

            // The love-point item gets three images, Heart0 to Heart2, and becomes the panel's
            // lovePointPrefab.
            ResultLovePointAnimItem lovePointItem = Prefab("LovePointAnimItem", true).AddComponent<ResultLovePointAnimItem>();
            Image[] lovePointImages = new Image[3];
            for (int i = 0; i < lovePointImages.Length; i++) lovePointImages[i] = Picture(lovePointItem.gameObject, "Heart" + i);
            Set(lovePointItem, "images", lovePointImages);

            ResultPanel panel = go.AddComponent<ResultPanel>();
            Set(panel, "distanceImageNum", distance);
            Set(panel, "letterBox", letterBox);
            Set(panel, "centeringIimages", centering);
            Set(panel, "subPanels", new SubPanelBase[] { main, gatya, review, sub3, direction });
            Set(panel, "screenShotImage", screenShot);
            Set(panel, "lovePointText", lovePoint);
            Set(panel, "bestDistanceText", bestDistance);
            Set(panel, "garekiRemainText", garekiRemain);
            // PCDisableObjects lists the two share buttons; the three PC position markers below
            // are empty objects under the result panel.
            Set(panel, "PCDisableObjects", new GameObject[] { shareSNS, shareVideo });
            Set(panel, "PCScreenShotPosition", (RectTransform)UI("PCScreenShotPosition", go).transform);
            Set(panel, "PCFreeGiftPos", (RectTransform)UI("PCFreeGiftPos", go).transform);
            Set(panel, "PCGatyaGiftPos", (RectTransform)UI("PCGatyaGiftPos", go).transform);
            Set(panel, "lovePointAnimParent", (RectTransform)lovePointAnimParent.transform);
            Set(panel, "lovePointPrefab", lovePointItem);
            Set(panel, "screenshotParent", screenshotParent);
            Set(panel, "movieGiftParent", movieGiftParent);
            Set(panel, "movieGiftButton", movieGiftButton);
            Set(panel, "freeGiftText", freeGiftText);
            Set(panel, "freeGiftButton", freeGiftButton);
            Set(panel, "freeGiftParent", freeGiftParent);
            Set(panel, "gatyaText", gatyaText);
            Set(panel, "gatyaButton", gatyaButton);
            Set(panel, "gatyaParent", gatyaParent);
            return panel;
        }

        static SubPanelBase BuildResultDirection(GameObject result)
        {
            // The direction sub-panel has a TapScreen button and a ResultDirection component that
            // owns three directions.
            GameObject go = UI("ResultDirection", result);
            Btn(go, "TapScreen", "Tap");
            ResultDirection direction = go.AddComponent<ResultDirection>();

            // All three directions share this one ResultDirection as their director.
            ResultDirectionBase gareki = Direction<ResultDirectionGareki>(go, "GarekiDirection", "Rubble cleared!", direction);

            ResultDirectionAchieve achieve = Direction<ResultDirectionAchieve>(go, "AchieveDirection", "Achievement unlocked!", direction);
            // The AchieveText prefab carries a Text and an AchieveText pointing at it; AchievePos
            // is an empty child of the achieve direction.
            GameObject achieveTextGo = Prefab("AchieveText", true);
            Text achieveLabel = achieveTextGo.AddComponent<Text>();
            Set(achieveTextGo.AddComponent<AchieveText>(), "text", achieveLabel);
            Set(achieve, "achievePos", UI("AchievePos", achieve.gameObject));
            Set(achieve, "achieveTextPrefab", achieveTextGo.GetComponent<AchieveText>());

            ResultDirectionBestScore best = Direction<ResultDirectionBestScore>(go, "BestScoreDirection", "New best score!", direction);
            // The best-score direction gets its own number display named Score.
            Set(best, "scoreText", Number(best.gameObject, "Score"));

            // In ResultDirectionType order.
            Set(direction, "resultDirections", new ResultDirectionBase[] { gareki, achieve, best });
            return direction;
        }

        // A direction with its Animator and the child that its animation events reach.
        static T Direction<T>(GameObject parent, string name, string caption, ResultDirection director) where T : ResultDirectionBase
        {
            // The Animator added by the UI call is handed to the direction as anim, and the
            // direction is returned so that callers can give it more fields.
            GameObject go = UI(name, parent, typeof(Animator));
            Label(go, "Caption", caption);
            T dir = go.AddComponent<T>();
            Set(dir, "anim", go.GetComponent<Animator>());
            Set(dir, "director", director);
            Set(UI("EventTrigger", go).AddComponent<AnimEventTrigger>(), "directionBase", dir);
            return dir;
        }

        static DebugPanel BuildDebug(GameObject canvas)
        {
            GameObject go = UI("DebugPanel", canvas);
            Btn(go, "ShowButton", "Debug");
            Text language = UI("LanguageSample", go).AddComponent<Text>();
            // The sample Text carries a LocalizeItem with the RESULT_FREE_GIFT key.
            Set(language.gameObject.AddComponent<LocalizeItem>(), "Key", DSSLocalize.LocalizeKey.RESULT_FREE_GIFT);
            // The debug buttons sit under DebugParent, while ShowButton stays outside it on the
            // panel itself.
            GameObject parent = UI("DebugParent", go);
            string[] buttons = { "Hide", "DelSave", "AddLP500", "Dead", "UnlockBikeAndDriver", "FreeGift", "UnlockFreeGift",
                "MovieGift", "UnLockMovieGift", "Japanese", "English", "Move1000m" };
            // Each object gets a Button suffix and the bare name as the text passed to Btn: Hide
            // becomes HideButton with "Hide".
            foreach (string name in buttons) Btn(parent, name + "Button", name);
            DebugPanel panel = go.AddComponent<DebugPanel>();
            Set(panel, "DebugParent", parent);
            return panel;
        }
    }
}
