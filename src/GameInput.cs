/*
 * Declares the input queries that game code makes each frame, mostly per pad slot: a movement
 * axis, button press, hold and release checks, menu navigation and confirm or cancel, plus debug
 * and function-key commands. A platform subclass supplies every abstract member, and callers reach
 * input only through this type. The three virtual hooks at the end do nothing here, so a subclass
 * that needs no reaction to play-style changes, connection-count changes or debug drawing can
 * leave them alone.
 */
using UnityEngine;

/// <Summary>
/// ゲーム内の各デバイスの入力を判定するクラスの管理クラス
/// </Summary>
public abstract class GameInput {
    public abstract void Setup();
    public abstract void Update();
    /// <summary>
    /// The pad slot defaults to Min, so a caller that passes no index reads the first slot.
    /// </summary>
    public abstract void GetPlayerMoveAxis(ref Vector2 vAxis, GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min);
    public abstract bool IsObjectPushButtonDown(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsObjectPushButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsObjectPushButtonUp(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsAction_PlayerNoDown(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsCreateCubeObjectButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsItem_ButtonDown(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsPetit_PushButtonDown(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsPauseButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsAnyButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsDecide(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsCancel(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsCanceLongPress(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsEsc(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsStart(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsBack(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsRightButtonPush(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsLeftButtonPush(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsVerticalUp(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsVerticalDown(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsHorizontalLeft(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsHorizontalRight(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsOpenBattlePrepareMenuButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsBattlePrepareChangePlayerButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsBattlePreparePlayerJoinButton(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsStageSelectRandomButton(GamepadInput.GamePad.Index eIndex);
    public abstract float GetHelpDescrptionVerticalAxis(GamepadInput.GamePad.Index eIndex);
    public abstract bool IsRushHissatsuButton(GamepadInput.GamePad.Index eIndex);
    /// <summary>
    /// Unlike most queries, this one and the ones below take no slot index, so each implementation
    /// chooses which input source it reads.
    /// </summary>
    public abstract bool IsProductGuideNintendoShopButton();
    public abstract int GetControllerNum();
    public abstract bool IsDebugCommand();
    public abstract bool IsDebugDrawCommand();
    public abstract bool IsDebugSpeedUpCommand();
    public abstract bool IsDebugSpeedDownCommand();
    public abstract void GetDebugConsoleAxis(ref Vector2 vAxis);
    public abstract bool IsRushModeCommand();
    public abstract bool IsDebugConsoleNext();
    public abstract bool IsDebugConsoleBefore();
    public abstract bool IsDebugChageType();
    public abstract bool IsDebugLockObject();
    public abstract bool IsDebugNextObject();
    public abstract bool IsDebugBeforeObject();
    public abstract bool IsFunctionF11();

    /// <summary>
    /// Called with the new play style; the base version ignores it, and a subclass overrides it
    /// only if its state depends on the style.
    /// </summary>
    public virtual void OnChangePlayStyle(ScrapDollInputManager.EPLAY_STYLE eStyle) {
    }

    /// <summary>
    /// Receives both the old and the new connected count, so an override can tell whether a
    /// controller was added or removed.
    /// </summary>
    public virtual void OnChangeConnectedCount(int nCurrentConnectedCount, int nNewConnectedCount) {
    }

    /// <summary>
    /// Empty by default; an override may put per-platform diagnostics here.
    /// </summary>
    public virtual void Debug() {
    }
}
