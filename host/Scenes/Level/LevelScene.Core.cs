/*
 * Builds the level's core: level data, input, the main and inspection cameras with a Cinemachine
 * virtual camera and its noise, zoom, the HUD canvas, the pause menu, the overlay screen, helper
 * hints, notification popups, the tooltip canvas and the build manager. Each part is handed to its
 * installer on the level. BuildCore sets level.Data, level.MainCamera, level.VirtualCamera,
 * level.Hud and level.Helper. BuildContext hangs its HUD parts under level.Hud, so BuildCore has
 * to run first.
 */
using Cinemachine;
using CameraSystem;
using CameraSystem.Zoom;
using InputSystem;
using Normerix.Gameplay;
using Normerix.Installers;
using Normerix.Analyser.Installers;
using Normerix.Localization;
using Normerix.UI;
using Normerix.UI.Notifications;
using TMPro;
using UnityEngine;
using Zenretra.Tiper;

namespace Normerix.Host.Scenes
{
    public static partial class LevelScene
    {
        /// <summary>
        /// Input, camera rig, HUD canvas, pause menu, overlay, hint icons, popups and tooltips.
        /// </summary>
        private static void BuildCore(Level level)
        {
            // Each text is given as a RawOrLocalizedString converted from a plain string; the same
            // LevelData goes to GameplayInstaller at the end.
            level.Data = Scenes.Build.Asset<LevelData>("LevelData")
                .Set("Date", (RawOrLocalizedString)"14 October 2031")
                .Set("LocationPattern", (RawOrLocalizedString)"Location: {0}")
                .Set("LocationName", (RawOrLocalizedString)"Research station")
                .Set("LocationAmbience", NormerixAudioLibraryMusic.Ambience_Location);

            Installer<GameInputInstaller>(level);
            var cameraObject = Scenes.Build.Go("Main Camera");
            // The MainCamera tag is what Unity's Camera.main looks up; the camera starts 1.6 units
            // up, and the virtual camera below copies that position.
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0f, 1.6f, 0f);
            level.MainCamera = cameraObject.AddComponent<Camera>();
            // The CinemachineBrain lets the virtual camera built below drive this camera.
            cameraObject.AddComponent<CinemachineBrain>();
            // The inspection camera is a child of the main camera, so it moves with it.
            Scenes.Build.Go("InspectionCamera", cameraObject.transform).AddComponent<Camera>();
            Installer<MainCameraInstaller>(level).Set("instance", level.MainCamera);

            level.VirtualCamera = Scenes.Build.Go("PlayerVirtualCamera");
            level.VirtualCamera.transform.position = cameraObject.transform.position;
            var virtualCamera = level.VirtualCamera.AddComponent<CinemachineVirtualCamera>();
            // The multi-channel Perlin stage is the virtual camera's noise; CameraNoise gets the
            // virtual camera and the shared shake intensity.
            virtualCamera.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            level.VirtualCamera.AddComponent<CameraNoise>()
                .Set("_camera", virtualCamera)
                .Set("_shakeIntensity", SharedAssets.CameraShake);
            // A new ZoomConfig keeps all of its default values.
            Installer<ZoomInstaller>(level).Set("zoomConfig", new ZoomConfig());

            // The event system is created before the HUD canvas, and every HUD element later in
            // this method is parented to level.Hud.
            Ui.EventSystem();
            level.Hud = Ui.Canvas("HUD");

            var pause = Ui.Panel(level.Hud, "PauseMenu");
            Ui.Text(pause, "Title", "Pause", new Vector2(0f, 150f));
            var pauseView = pause.gameObject.AddComponent<PauseMenuView>()
                .Set("continueButton", Ui.Button(pause, "ContinueButton", "Continue", null, new Vector2(0f, 50f)))
                .Set("backToMainMenuButton", Ui.Button(pause, "BackToMenuButton", "Back to menu", null, new Vector2(0f, -50f)));
            // The pause menu is built inactive, so it stays hidden until something activates it.
            pause.gameObject.SetActive(false);

            var overlay = UnityEngine.SceneManagement.SceneManager.CreatePrefab("OverlayScreen", typeof(RectTransform), typeof(Canvas));
            // Sort order 50 draws the overlay above canvases with a lower order; the tooltip
            // canvas uses 60, so tooltips draw above the overlay.
            overlay.GetComponent<Canvas>().sortingOrder = 50;
            overlay.AddComponent<OverlayScreen>();
            Installer<ViewsInstaller>(level)
                .Set("overlayScreenPrefab", overlay.GetComponent<OverlayScreen>())
                .Set("pauseMenuView", pauseView);

            level.Helper = BuildHelperView(level.Hud);
            Installer<HelperInstaller>(level).Set("view", level.Helper);

            // Popups go in a 400 by 300 area at (700, 400) of the HUD, which is also their parent
            // transform.
            var popups = Ui.Rect(level.Hud, "NotifyPopups", new Vector2(700f, 400f), new Vector2(400f, 300f));
            var notify = popups.gameObject.AddComponent<NotifyPopupSystem>()
                .Set("notifyPopupPrefab", NotifyPopupPrefab())
                .Set("popupsParent", popups.transform);
            Installer<NotifyPopupSystemInstaller>(level).Set("notifyPopupSystem", notify);

            var tooltipCanvas = UnityEngine.SceneManagement.SceneManager.CreatePrefab("TooltipCanvas", typeof(RectTransform), typeof(Canvas));
            tooltipCanvas.GetComponent<Canvas>().sortingOrder = 60;
            tooltipCanvas.AddComponent<TooltipCanvas>().Set("canvas", tooltipCanvas.GetComponent<Canvas>());
            Installer<TooltipsInstaller>(level).Set("tooltipCanvas", tooltipCanvas.GetComponent<TooltipCanvas>());

            // The build manager gets its own root object.
            Scenes.Build.Go("BuildManager").AddComponent<BuildManager>();
            Installer<GameplayInstaller>(level).Set("levelData", level.Data);
        }

        private static HelperView BuildHelperView(Transform hud)
        {
            var root = Ui.Rect(hud, "Helper", new Vector2(-800f, -400f), new Vector2(300f, 200f));
            var helper = root.gameObject.AddComponent<HelperView>();
            string[] names = { "photo", "inspection", "dialogueHistory" };
            // Three hint rows and three icons are laid out in one pass. Row i becomes Info(i+1) at
            // y 60·i, and its icon sits at x 60·i, y -80. For i = 2 ("dialogueHistory") the row is
            // Info3 at y 120 and the icon is at x 120.
            for (var i = 0; i < names.Length; i++)
            {
                var info = Ui.Rect(root, $"Info{i + 1}", new Vector2(0f, 60f * i), new Vector2(280f, 50f));
                // The hint text comes from this inline array by the same index as names.
                Ui.Text(info, "Hint", new[] { "Inspecting: rotate with WASD/ZC, reset R, close Q", "Photo mode: click to shoot, wheel to zoom", "Photo mode: frame an item closely for its photo, F to leave" }[i]);
                // Each hint row starts hidden.
                info.gameObject.SetActive(false);
                helper.Set($"info{i + 1}", info);
                helper.Set(names[i], Ui.Image(root, names[i] + "Icon", Color.white, new Vector2(60f * i, -80f), new Vector2(40f, 40f)));
                // For each name, the field name+"1" gets a sprite called name+"On" and name+"2"
                // one called name+"Off"; for photo that is photo1 and photo2.
                helper.Set(names[i] + "1", Sprite(names[i] + "On"));
                helper.Set(names[i] + "2", Sprite(names[i] + "Off"));
            }
            return helper;
        }

        /// <summary>
        /// A blank placeholder sprite (no art ships).
        /// </summary>
        public static Sprite Sprite(string name)
        {
            // A 4 by 4 texture, a rect covering all of it and a pivot of (0.5, 0.5) give a centred
            // sprite; only its name tells these sprites apart.
            var sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        private static NotifyPopup NotifyPopupPrefab()
        {
            var prefab = UnityEngine.SceneManagement.SceneManager.CreatePrefab("NotifyPopup", typeof(RectTransform));
            var text = Ui.Text(prefab.transform, "Message", string.Empty);
            // The popup gets its own CanvasGroup, and the close button at x 180 is made after the
            // component because its handler is popup.Close.
            var popup = prefab.AddComponent<NotifyPopup>()
                .Set("canvasGroup", prefab.AddComponent<CanvasGroup>())
                .Set("messageField", (TMP_Text)text);
            Ui.Button(prefab.transform, "CloseButton", "x", popup.Close, new Vector2(180f, 0f));
            return popup;
        }
    }
}
