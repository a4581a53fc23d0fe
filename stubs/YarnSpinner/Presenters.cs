// Stand-in for Yarn Spinner's dialogue presenters (package not served): DialoguePresenterBase,
// LocalizedLine, DialogueOption, LineCancellationToken, IActionMarkupHandler and a LinePresenter.
using System.Collections.Generic;
using System.Threading;
using TMPro;
using UnityEngine;
using Yarn.Markup;

namespace Yarn.Unity
{
    /// <summary>A line ready to show: text with and without the "Name: " prefix, its id and tags.</summary>
    public class LocalizedLine
    {
        public string TextID { get; set; }
        /// <summary>The line's text after {substitutions}, markup not yet parsed.</summary>
        public string RawText { get; set; }
        public string[] Metadata { get; set; } = System.Array.Empty<string>();
        public MarkupParseResult Text { get; set; }
        public MarkupParseResult TextWithoutCharacterName { get; set; }
        /// <summary>The speaker from "Name: text", or null.</summary>
        public string CharacterName { get; set; }
    }

    public class DialogueOption
    {
    }

    /// <summary>Tells a presenter whether the runner asked it to hurry up or to move to the next line.</summary>
    public struct LineCancellationToken
    {
        public CancellationToken NextLineToken;
        public CancellationToken HurryUpToken;

        public bool IsHurryUpRequested => HurryUpToken.IsCancellationRequested;
    }

    /// <summary>Gets told about a line's progress by a presenter that shows it character by character.</summary>
    public interface IActionMarkupHandler
    {
        void OnPrepareForLine(MarkupParseResult line, TMP_Text text);
        void OnLineDisplayBegin(MarkupParseResult line, TMP_Text text);
        YarnTask OnCharacterWillAppear(int currentCharacterIndex, MarkupParseResult line, CancellationToken cancellationToken);
        void OnLineDisplayComplete();
        void OnLineWillDismiss();
    }

    public abstract class ActionMarkupHandler : MonoBehaviour, IActionMarkupHandler
    {
        public abstract void OnPrepareForLine(MarkupParseResult line, TMP_Text text);
        public abstract void OnLineDisplayBegin(MarkupParseResult line, TMP_Text text);
        public abstract YarnTask OnCharacterWillAppear(int currentCharacterIndex, MarkupParseResult line, CancellationToken cancellationToken);
        public abstract void OnLineDisplayComplete();
        public abstract void OnLineWillDismiss();
    }

    /// <summary>
    /// Receives lines from a <see cref="DialogueRunner"/>. The runner awaits every presenter's
    /// task for a line before it goes on.
    /// </summary>
    public abstract class DialoguePresenterBase : MonoBehaviour
    {
        /// <summary>Handlers this presenter tells about each line's display (used by <see cref="LinePresenter"/>).</summary>
        public List<IActionMarkupHandler> ActionMarkupHandlers { get; } = new();

        public virtual YarnTask RunLineAsync(LocalizedLine line, LineCancellationToken token) => YarnTask.CompletedTask;

        public virtual YarnTask<DialogueOption> RunOptionsAsync(DialogueOption[] dialogueOptions, CancellationToken cancellationToken) =>
            YarnTask<DialogueOption>.FromResult(null);

        public virtual YarnTask OnDialogueStartedAsync() => YarnTask.CompletedTask;

        public virtual YarnTask OnDialogueCompleteAsync() => YarnTask.CompletedTask;
    }

    /// <summary>
    /// Shows a line in a TMP_Text, letter by letter at <see cref="lettersPerSecond"/> (0 = at once;
    /// hurry-up shows the rest), telling its <see cref="DialoguePresenterBase.ActionMarkupHandlers"/>
    /// as it goes, then waits for the runner's next-line request (or <see cref="autoAdvanceDelay"/>
    /// when <see cref="autoAdvance"/>) and clears the text.
    /// </summary>
    public class LinePresenter : DialoguePresenterBase
    {
        public TMP_Text lineText;
        /// <summary>When set, the speaker goes here and the line text leaves out "Name: ".</summary>
        public TMP_Text characterNameText;
        public bool showCharacterNameInLineView = true;
        public float lettersPerSecond = 60f;
        public bool autoAdvance;
        public float autoAdvanceDelay = 1f;

        public override YarnTask OnDialogueStartedAsync()
        {
            SetTexts("", "");
            return YarnTask.CompletedTask;
        }

        public override YarnTask OnDialogueCompleteAsync()
        {
            SetTexts("", "");
            return YarnTask.CompletedTask;
        }

        public override async YarnTask RunLineAsync(LocalizedLine line, LineCancellationToken token)
        {
            var text = characterNameText == null && showCharacterNameInLineView ? line.Text : line.TextWithoutCharacterName;
            var full = text.Text ?? "";
            SetTexts("", line.CharacterName ?? "");
            var handlers = new List<IActionMarkupHandler>(ActionMarkupHandlers);
            foreach (var h in handlers)
                h.OnPrepareForLine(text, lineText);
            foreach (var h in handlers)
                h.OnLineDisplayBegin(text, lineText);

            var start = Time.time;
            for (var shown = 0; shown < full.Length;)
            {
                var target = lettersPerSecond <= 0f || token.IsHurryUpRequested
                    ? full.Length
                    : Mathf.Min(full.Length, 1 + (int)((Time.time - start) * lettersPerSecond));
                for (; shown < target; shown++)
                {
                    foreach (var h in handlers)
                        await h.OnCharacterWillAppear(shown, text, token.HurryUpToken).SuppressCancellationThrow();
                }
                SetTexts(full.Substring(0, shown), null);
                if (shown < full.Length)
                    await YarnTask.Yield().SuppressCancellationThrow();
            }
            SetTexts(full, null);
            foreach (var h in handlers)
                h.OnLineDisplayComplete();

            if (autoAdvance)
                await YarnTask.Delay((int)(autoAdvanceDelay * 1000), token.NextLineToken).SuppressCancellationThrow();
            else
                await YarnTask.WaitUntilCanceled(token.NextLineToken);
            foreach (var h in handlers)
                h.OnLineWillDismiss();
            SetTexts("", null);
        }

        private void SetTexts(string line, string character)
        {
            if (lineText != null)
                lineText.text = line;
            if (character != null && characterNameText != null)
                characterNameText.text = character;
        }
    }
}
