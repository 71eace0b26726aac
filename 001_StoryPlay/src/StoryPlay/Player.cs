/*
 * Plays a parsed story one piece at a time and exposes what should be shown now through slot
 * properties: text, images per layer, sounds per source, camera, movie, background motions, Live2D
 * models, prefab and selector. Entering a sheet replaces name tokens in its units and links its
 * pieces into a forward chain. Next walks that chain and appends every piece it reaches to a
 * history list; the history index lets Back and Next revisit earlier pieces without running their
 * jumps again. Every jump goes through JumpToLabel, which first seeks the sheet and then the
 * labelled piece. This covers jumps from units, from choices and from running past a sheet's end.
 * SetConfig must be called before Load, because name replacement reads that config.
 */
using UnityEngine;
using System.Collections.Generic;


namespace StoryPlay
{
    public class Player
    {
        /// <summary>
        /// The story being played; Load sets it, and it supplies the sheets and speaker names.
        /// </summary>
        StoryBody _Story;
        Config _Config;

        public enum StatusType
        {
            None, Playing, Finished, Error
        };

        /// <summary>
        /// Holds every piece reached, in the order reached. A jump target is appended after the
        /// piece that jumped, so the list follows the played path, not sheet order;
        /// _HistoryUnitIndex is the position of the piece now shown.
        /// </summary>
        List<ArticlePiece> _HistoryUnits = new List<ArticlePiece>();
        int _HistoryUnitIndex;

        Sheet CurrentSheet;
        /// <summary>
        /// The newest piece pulled from the sheet; Next follows its next link only when the history
        /// index runs past the end of the list. It is null after a label is not found or the story
        /// ends.
        /// </summary>
        ArticlePiece _HeadPointer;

        /// <summary>
        /// ForwardNew is a first showing and is the only mode that runs jumps; ForwardPlayed
        /// replays a piece already in history; BackwardPlayed rebuilds only text and fixed images.
        /// </summary>
        private enum PlayType
        {
            ForwardNew, BackwardPlayed, ForwardPlayed
        };

        public Player()
        {
            // Each slot array has one entry per member of its enum and is indexed by casting the
            // enum value, e.g. Sounds[(int)SoundSourceType.SE].
            CurrentImages = new ArticleImage[System.Enum.GetValues(typeof(FarType)).Length];
            Sounds = new ArticleSound[System.Enum.GetValues(typeof(SoundSourceType)).Length];
            BackgroundMotions = new ArticleBackgroundMotion[System.Enum.GetValues(typeof(TinyFarType)).Length];
            Status = StatusType.None;
            Choiced = new Dictionary<string, System.Object>();
            Live2DModels = new ArticleLive2DModel[System.Enum.GetValues(typeof(Live2DFarType)).Length];
        }

        public void SetConfig(Config config)
        {
            _Config = config;
        }

        /// <summary>
        /// None until a sheet is entered, Playing once a sheet is found, Finished when a jump
        /// targets a sheet number not in the story, Error after an exception in Next, SelectChoice
        /// or JumpToLabel.
        /// </summary>
        public StatusType Status { get; private set; }

        /// <summary>
        /// Built on each read, with one "speaker, newline, message" string per history piece whose
        /// text has a non-empty message. It covers the whole list, including pieces after the
        /// current index once Back has been used.
        /// </summary>
        public List<string> History
        {
            get
            {
                var messages = new List<string>();
                foreach (var piece in _HistoryUnits)
                {
                    var text = piece.Search<ArticleText>() as ArticleText;
                    if (text != null && !string.IsNullOrEmpty(text.Message))
                        messages.Add(text.Speaker + System.Environment.NewLine + text.Message);
                }
                return messages;
            }
        }

        /// <summary>
        /// The key is a sheet number as a string and the value is the 1-based choice index as a
        /// string; Load may replace the dictionary with the config's.
        /// </summary>
        public Dictionary<string, System.Object> Choiced { get; private set; }

        /// <summary>
        /// Set true after Back or on entering a sheet; Next and SelectChoice set it false.
        /// </summary>
        public bool NeedToClean { get; private set; }

        public ArticleSelector CurrentSelector { get; private set; }

        public ArticleText CurrentText { get; private set; }

        public ArticleImage[] CurrentImages { get; private set; }

        public ArticleImage ParticlesImage { get; private set; }

        public ArticleSound[] Sounds { get; private set; }

        public ArticleCamera CurrentCamera { get; private set; }

        public ArticleMovie CurrentMovie { get; private set; }

        public ArticleBackgroundMotion[] BackgroundMotions { get; private set; }

        /// <summary>
        /// Target of an END jump: on each sheet entry it points to the following sheet with no
        /// label, and a choice's ToNextSheet may override that sheet.
        /// </summary>
        public ActJump EndJump { get; private set; }

        public ArticlePrefab CurrentPrefab { get; private set; }

        public ArticleLive2DModel[] Live2DModels { get; private set; }

        public int CurrentSheetNumber
        {
            get { return (CurrentSheet == null ? 0 : CurrentSheet.Number); }
        }

        /// <summary>
        /// Example: sheet 3, head labelled "intro", index 4 of 6 pieces gives "3.intro[4/6]"; "0"
        /// and "NULL" stand for a missing sheet or head.
        /// </summary>
        public string CurrentPointerString
        {
            get
            {
                return ((CurrentSheet == null ? "0" : CurrentSheet.Number.ToString()) + "." +
                (_HeadPointer == null ? "NULL" : _HeadPointer.Label) + "[" + _HistoryUnitIndex + "/" + _HistoryUnits.Count + "]");
            }
        }

        /// <summary>
        /// With no config or a sheet number of 0, play starts at sheet 1 and the recorded choices
        /// are cleared; otherwise it starts at the config's sheet with the config's choices.
        /// Returns false when no piece was reached. Only these two values are read from c; name
        /// replacement uses the config given to SetConfig.
        /// </summary>
        public bool Load(StoryBody story, Config c)
        {
            _Story = story;
            if (c == null || c.SheetNumber == 0)
            {
                this.JumpToSheet(1);
                Choiced.Clear();
            }
            else
            {
                this.JumpToSheet(c.SheetNumber);
                this.Choiced = c.Choiced ?? new Dictionary<string, System.Object>();
            }
            if (_HeadPointer == null)
                return false;
            
            return true;
        }

        /// <summary>
        /// Empties every display slot before a piece is shown, so any slot the new piece and its
        /// parent block leave unset stays empty; EndJump and NeedToClean are not touched.
        /// </summary>
        public void ClearUnits()
        {
            CurrentSelector = null;
            System.Array.Clear(CurrentImages, 0, CurrentImages.Length);
            ParticlesImage = null;
            System.Array.Clear(Sounds, 0, Sounds.Length);
            CurrentCamera = null;
            CurrentText = null;
            CurrentMovie = null;
            System.Array.Clear(BackgroundMotions, 0, BackgroundMotions.Length);
            CurrentPrefab = null;
            System.Array.Clear(Live2DModels, 0, Live2DModels.Length);
        }

        /// <summary>
        /// Returns false while a selector waits for SelectChoice, when no sheet or head piece is
        /// left, or once the story has finished. Otherwise it raises the history index, pulls a
        /// fresh piece only when the index passes the end of history, and shows the piece at that
        /// index.
        /// </summary>
        public bool Next()
        {
            try
            {
                if (CurrentSelector != null)
                    return false;
                // Losing the sheet or head outside the finished state drops Status to None, so the
                // next check stops playback.
                if ((CurrentSheet == null || _HeadPointer == null) && Status != StatusType.Finished)
                { Status = StatusType.None; }
                if (Status == StatusType.None || Status == StatusType.Finished)
                    return false;
                NeedToClean = false;

                // The index is raised first, and a value equal to Count means there is no history
                // ahead. If PullNextPiece ran past the sheet's end, the next sheet's first piece
                // is added and the index set to it, which equals the raised value. If that sheet
                // is absent, nothing is added and the second check returns false.
                _HistoryUnitIndex++;
                if (_HistoryUnits.Count <= _HistoryUnitIndex)
                    this.PullNextPiece();
                if (_HistoryUnits.Count <= _HistoryUnitIndex)
                    return false;


                this.ClearUnits();
                // Only the last history entry is shown as ForwardNew. An earlier entry is a
                // replay, and ForwardPlayed skips its jumps because their target already follows
                // it in history.
                var p = PlayType.ForwardNew;
                if (_HistoryUnitIndex < _HistoryUnits.Count - 1)
                    p = PlayType.ForwardPlayed;

                var piece = _HistoryUnits[_HistoryUnitIndex];
                // The parent block is applied before the piece, so where both set a slot, the
                // piece's unit wins.
                this.RetrieveBlock(piece.GetParent() as ArticleBlock, p);
                this.RetrieveBlock(piece, p);

                return true;
            }
            catch (System.Exception e)
            {
                Log.Singleton().Error = "Player.Next(): " + e.Message + " pointer=" + this.CurrentPointerString + "@ " + e.StackTrace;
                Status = StatusType.Error;
                return false;
            }
        }
        /// <summary>
        /// Steps to the previous history entry without dropping later ones, so Next afterwards
        /// replays them as ForwardPlayed. It refuses at the first entry, and also when Search finds
        /// a selector in the previous piece, so going back never re-enters a choice.
        /// </summary>
        public bool Back()
        {
            try
            {
                if (CurrentSelector != null)
                    return false;
                if ((CurrentSheet == null || _HeadPointer == null) && Status != StatusType.Finished)
                { Status = StatusType.None; }
                if (Status == StatusType.None || Status == StatusType.Finished)
                    return false;

                int index = _HistoryUnitIndex - 1;
                if (index < 0)
                    return false;

                var piece = _HistoryUnits[index];
                if (piece.Search<ArticleSelector>() != null)
                    return false;

                // BackwardPlayed restores only text and fixed images from that piece and its
                // parent block; sounds, camera, movie and the other slots stay empty after
                // ClearUnits.
                NeedToClean = true;
                this.ClearUnits();
                this.RetrieveBlock(piece.GetParent() as ArticleBlock, PlayType.BackwardPlayed);
                this.RetrieveBlock(piece, PlayType.BackwardPlayed);
                _HistoryUnitIndex = index;
                return true;
            }
            catch (System.Exception e)
            {
                // Unlike Next, a failure here leaves Status unchanged.
                Log.Singleton().Error = "Player.Back(): " + e.Message + "@ " + e.StackTrace;
                return false;
            }
        }

        /// <summary>
        /// Follows the link set by PreparePieceFlow. When there is no next piece, play moves to the
        /// sheet numbered one higher, where SeekLabel records that sheet's first piece; otherwise
        /// the next piece is appended to history.
        /// </summary>
        private void PullNextPiece()
        {
            _HeadPointer = _HeadPointer.GetNext() as ArticlePiece;
            if (_HeadPointer == null)
            {
                this.JumpToSheet(CurrentSheet.Number + 1);
                return;
            }
            _HistoryUnits.Add(_HeadPointer);
        }

        /// <summary>
        /// Fills display slots from the direct units of one block, and a later unit of the same
        /// kind in the block overwrites an earlier one. A null block, as for a piece without a
        /// block parent, changes nothing.
        /// </summary>
        private void RetrieveBlock(ArticleBlock block, PlayType play)
        {
            if (block == null)
                return;

            foreach (var unit in block.Units)
            {
                if (play == PlayType.BackwardPlayed)
                {
                    //後に表われた後の状態を消去するため
                    if (unit is ArticleText)
                    {
                        var t = unit as ArticleText;
                        // Backward display stores a clone of the text, while the forward modes
                        // store the unit itself.
                        CurrentText = t.Clone();
                    }
                    else if (unit is ArticleImage)
                    {
                        var i = unit as ArticleImage;
                        // Makes one clone per ActFix, each with a clone of that fix added, and
                        // stores it in that fix's Far slot; an image with no fix is not shown when
                        // going back.
                        foreach (var u in i.Units)
                        {
                            var fix = u as ActFix;
                            if (fix == null)
                                continue;
                            var image = i.Clone();
                            image.UnitsAdd(fix.Clone());
                            CurrentImages[(int)fix.Far] = image;
                        }
                    }
                }
                else
                {
                    if (play == PlayType.ForwardNew || play == PlayType.ForwardPlayed)
                    {
                        if (unit is ArticleText)
                        {
                            CurrentText = unit as ArticleText;
                        }
                        else if (unit is ArticleImage)
                        {
                            // One image may fill several layers: each ActFix puts it in that fix's
                            // Far slot, and any ActParticles also makes it the particles image.
                            var i = unit as ArticleImage;
                            foreach (var u in i.Units)
                            {
                                var fix = u as ActFix;
                                if (fix != null)
                                    CurrentImages[(int)fix.Far] = i;
                                var par = u as ActParticles;
                                if (par != null)
                                    ParticlesImage = i;
                            }
                        }
                        else if (unit is ArticleSound)
                        {
                            // SE and VOICE sounds get their own slots; any other source, or a
                            // sound without an ActSound, goes to the BGM slot.
                            var s = unit as ArticleSound;
                            var se = s.Search<ActSound>() as ActSound;
                            if (se != null && se.Source == SoundSourceType.SE)
                                Sounds[(int)SoundSourceType.SE] = s;
                            else if (se != null && se.Source == SoundSourceType.VOICE)
                                Sounds[(int)SoundSourceType.VOICE] = s;
                            else
                                Sounds[(int)SoundSourceType.BGM] = s;
                        }
                        else if (unit is ArticleCamera)
                        {
                            CurrentCamera = unit as ArticleCamera;
                        }
                        else if (unit is ArticleMovie)
                        {
                            CurrentMovie = unit as ArticleMovie;
                        }
                        else if (unit is ArticleBackgroundMotion)
                        {
                            // Only an explicit FRONT goes to the front slot; anything else,
                            // including a missing ActBackgroundMotion, takes BACK.
                            var bg = unit as ArticleBackgroundMotion;
                            var act = bg.Search<ActBackgroundMotion>() as ActBackgroundMotion;
                            if (act != null && act.Far == TinyFarType.FRONT)
                                BackgroundMotions[(int)TinyFarType.FRONT] = bg;
                            else
                                BackgroundMotions[(int)TinyFarType.BACK] = bg;
                        }
                        else if (unit is ArticleLive2DModel)
                        {
                            var bg = unit as ArticleLive2DModel;

                            var act = bg.Search<ActLive2D>() as ActLive2D;
                            // Unlike background motions, the default here is the second slot,
                            // RIGHT. Only an explicit LEFT goes left.
                            if (act != null && act.live2dType == Live2DFarType.LEFT)
                                Live2DModels[(int)Live2DFarType.LEFT] = bg;
                            else
                                Live2DModels[(int)Live2DFarType.RIGHT] = bg;
                        }
                        else if (unit is ArticlePrefab)
                        {
                            CurrentPrefab = unit as ArticlePrefab;
                        }
                        else if (unit is ArticleSelector)
                        {
                            // While set, the selector blocks Next and Back until SelectChoice
                            // clears it.
                            CurrentSelector = unit as ArticleSelector;
                        }
                        else if (unit is ActJump && play == PlayType.ForwardNew)
                        {
                            // A jump runs only on a first showing, and an END jump is first merged
                            // with EndJump, e.g. on sheet 4 that targets sheet 5 unless a choice
                            // set ToNextSheet. The jump appends its target to history and shows
                            // it, replacing the slots filled so far.
                            var jump = unit as ActJump;
                            if (jump.Switch == SwitchType.END)
                                jump.Merge(this.EndJump);
                            this.JumpToLabel(jump);
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Chains the pieces in the sheet's top-level blocks in document order, across block
        /// boundaries, through SetNext; the last piece gets no link here. Pieces nested deeper than
        /// a top-level block's direct units are not chained, so they are reached only by a label
        /// jump.
        /// </summary>
        private void PreparePieceFlow()
        {
            ArticlePiece before = null;
            foreach (var unit in CurrentSheet.Units)
            {
                var block = unit as ArticleBlock;
                if (block == null)
                    continue;
                foreach (var u in block.Units)
                {
                    var piece = u as ArticlePiece;
                    if (piece == null)
                        continue;
                    if (before != null)
                        before.SetNext(piece);
                    before = piece;
                }

            }
        }

        /// <summary>
        /// An absent sheet number ends play as Finished, with no sheet or head. A found sheet has
        /// its name tokens replaced in place and its pieces chained, and EndJump targets number +
        /// 1; SeekLabel chooses the head piece afterwards.
        /// </summary>
        private void SeekSheet(int number)
        {
            this.NeedToClean = true;

            if (!_Story.Sheets.ContainsKey(number))
            {
                this.CurrentSheet = null;
                _HeadPointer = null;
                Status = StatusType.Finished;
                return;
            }
            this.CurrentSheet = _Story.Sheets[number];
            foreach (var unit in CurrentSheet.Units)
            {
                this.ReplaceUnitNames(unit);
            }

            this.PreparePieceFlow();
            var jump = new ActJump();
            jump.ToSheet = number + 1;
            jump.ToLabel = null;
            EndJump = jump;

            Status = StatusType.Playing;
        }
        /// <summary>
        /// If the label is not found, the head becomes null and history is unchanged, so the next
        /// call to Next sets Status to None.
        /// </summary>
        private void SeekLabel(string label)
        {
            _HeadPointer = this.SearchByLabel(CurrentSheet, label);
            if (_HeadPointer == null)
                return;
            // The piece is appended after whatever history exists, and it becomes the current
            // entry, before its units run, so a jump in it adds its target after it.
            _HistoryUnits.Add(_HeadPointer);
            _HistoryUnitIndex = _HistoryUnits.Count - 1;
            this.ClearUnits();

            this.RetrieveBlock(_HeadPointer.GetParent() as ArticleBlock, PlayType.ForwardNew);
            this.RetrieveBlock(_HeadPointer, PlayType.ForwardNew);
        }

        /// <summary>
        /// Resets playback to its state before Load; the config, Choiced and EndJump are kept.
        /// </summary>
        public void Destory()
        {
            _Story = null;
            this.CurrentSheet = null;
            _HeadPointer = null;
            Status = StatusType.None;
            _HistoryUnits.Clear();
            _HistoryUnitIndex = 0;
            ClearUnits();

        }

        /// <summary>
        /// Rewrites speaker, message and choice text in place, recursing through all child units.
        /// </summary>
        private void ReplaceUnitNames(Unit unit)
        {
            var text = unit as ArticleText;
            if (text != null)
            {
                text.Speaker = ReplaceNames(text.Speaker);
                text.Message = ReplaceNames(text.Message);
            }
            var choice = unit as ArticleChoice;
            if (choice != null)
            {
                choice.Text = ReplaceNames(choice.Text);
            }
            foreach (var u in unit.Units)
            {
                this.ReplaceUnitNames(u);
            }
        }

        /// <summary>
        /// The "[31]" token is removed before the numbered loop, so it never takes a speaker name.
        /// Each "[i]" then becomes SpeakerNames[i]: with names "A" and "B", "[1]: hi" becomes "B:
        /// hi". Appending string.Empty turns a null name into an empty string.
        /// </summary>
        private string ReplaceNames(string text)
        {
            var buff = new System.Text.StringBuilder(text);
            buff.Replace("[31]", string.Empty);
            for (int i = 0; i < _Story.SpeakerNames.Count; i++)
            {
                buff.Replace("[" + i + "]", _Story.SpeakerNames[i] + string.Empty);
            }
            buff.Replace("[USER_FIRST_NAME]", _Config.UserFirstName);
            buff.Replace("[USER_LAST_NAME]", _Config.UserLastName);
            return buff.ToString();
        }

        /// <summary>
        /// Does nothing unless a selector is showing. Only the first choice per sheet is recorded,
        /// keyed by the sheet where it was made, as a 1-based string: picking index 0 on sheet 2
        /// stores "2" → "1". An index out of range or a unit that is not a choice throws, and the
        /// catch sets Error.
        /// </summary>
        public void SelectChoice(int number)
        {
            if (CurrentSelector == null)
                return;
            try
            {
                var choice = CurrentSelector.Units[number] as ArticleChoice;
                // Cleared before the jump, so a selector in the target piece stays shown.
                CurrentSelector = null;
                NeedToClean = false;
                var sheetStr = this.CurrentSheet.Number.ToString();
                if (!Choiced.ContainsKey(sheetStr))
                    Choiced.Add(sheetStr, (number + 1).ToString());
                var jump = new ActJump();
                jump.ToSheet = choice.ToSheet;
                jump.ToLabel = choice.ToLabel;
                this.JumpToLabel(jump);

                // Set after the jump because entering another sheet creates a fresh EndJump in
                // SeekSheet; this way the override lands on the target sheet's EndJump.
                if (choice.ToNextSheet > 0)
                    EndJump.ToSheet = choice.ToNextSheet;
                return;
            }
            catch (System.Exception e)
            {
                Log.Singleton().Error = "Player.SelectChoice(): " + e.Message + "@ " + e.StackTrace;
                Status = StatusType.Error;
                this.CurrentSheet = null;
                // The selector is cleared on failure too, so Next is not left blocked.
                CurrentSelector = null;
            }
        }

        /// <summary>
        /// A null label makes SeekLabel take the sheet's first piece.
        /// </summary>
        public void JumpToSheet(int number)
        {
            var jump = new ActJump();
            jump.ToSheet = number;
            jump.ToLabel = null;
            this.JumpToLabel(jump);
        }

        /// <summary>
        /// A ToSheet of 0 or of the current sheet's number keeps the current sheet and only seeks
        /// the label, but a sheet is always sought when none is current. Any exception clears the
        /// sheet and head and sets Error.
        /// </summary>
        public void JumpToLabel(ActJump jump)
        {
            try
            {
                Log.Singleton().Info = "Player.JumpToLabel(): " + jump.ToSheet + "." + jump.ToLabel;
                if (CurrentSheet == null || (jump.ToSheet > 0 && CurrentSheet.Number != jump.ToSheet))
                {
                    this.SeekSheet(jump.ToSheet);
                }
                if (CurrentSheet == null)
                    return;
                this.SeekLabel(jump.ToLabel);
            }
            catch (System.Exception e)
            {
                Log.Singleton().Error = "Player.JumpToLabel(): " + e.Message + "@ " + e.StackTrace;
                Status = StatusType.Error;
                this.CurrentSheet = null;
                this._HeadPointer = null;
            }
        }


        /// <summary>
        /// Searches blocks depth-first, and a null label matches the first piece found. When a
        /// block that is not a piece carries the label, its subtree is searched with a null label,
        /// so a jump to a group's label lands on its first piece.
        /// </summary>
        private ArticlePiece SearchByLabel(Unit unit, string label)
        {
            foreach (var u in unit.Units)
            {
                var block = u as ArticleBlock;
                if (block == null)
                    continue;
                if (block is ArticlePiece)
                {
                    var piece = block as ArticlePiece;
                    if (label == null || label == piece.Label)
                        return piece;
                }
                else
                {
                    var piece = this.SearchByLabel(block, (label == block.Label) ? null : label);
                    if (piece != null)
                        return piece;
                }
            }
            return null;
        }

        /// <summary>
        /// True when every sheet that has a selector inside a block has a Choiced entry; also true
        /// when no sheet has one.
        /// </summary>
        public bool AreAllChoicesFilled()
        {
            var choiceSheetNumbetList = new List<string>();
            foreach (var sheet in _Story.Sheets.Values)
            {
                var selector = this.SearchByUnit<ArticleSelector>(sheet);
                if (selector != null)
                    choiceSheetNumbetList.Add(sheet.Number.ToString());
            }
            bool result = true;
            foreach (var sheetNumber in choiceSheetNumbetList)
            {
                if (!Choiced.ContainsKey(sheetNumber))
                    result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the block that has a T as a direct child, searching depth-first through blocks
        /// and sheets. A T placed directly in a sheet is not matched, because the sheet is not a
        /// block.
        /// </summary>
        private ArticleBlock SearchByUnit<T>(Unit unit)
        {
            if (unit is ArticleBlock || unit is Sheet)
            {
                var parent = unit as ArticleBlock;

                foreach (var u in unit.Units)
                {
                    if (parent != null && u is T)
                        return parent;

                    var result = this.SearchByUnit<T>(u);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects one path set per Live2D model across all sheets, keeping duplicates.
        /// </summary>
        public List<Live2DPath> GetLive2DResource()
        {
            var resources = new List<Live2DPath>();

            foreach (var sheet in _Story.Sheets.Values)
            {
                this.SearchBy<ArticleLive2DModel>(sheet,(unit)=> {

                    Live2DPath path = new Live2DPath();

                    path.ConfigPath = unit.ConfigPath;
                    path.MotionPath = unit.MotionPath;
                    path.FacePath = unit.FacePath;
                    resources.Add(path);
                });
            }

            return resources;
        }

        /// <summary>
        /// Walks the sheets the same way for background motion paths; a path used twice appears
        /// twice.
        /// </summary>
        public List<string> GetBGMotionResource()
        {
            var resources = new List<string>();

            foreach (var sheet in _Story.Sheets.Values)
            {
                this.SearchBy<ArticleBackgroundMotion>(sheet, (unit) => 
                {
                    resources.Add(unit.Path);
                });
            }

            

            return resources;
        }

        /// <summary>
        /// Calls action on each TUnit that is a direct child of a block and does not descend into
        /// it; every other child is searched recursively. A unit placed directly in a sheet is
        /// searched into, never passed to action.
        /// </summary>
        private void SearchBy<TUnit>(Unit unit, System.Action<TUnit> action) where TUnit : Unit
        {
            bool isExtract = (unit is ArticleBlock);

            if (isExtract || unit is Sheet)
            {
                foreach (var u in unit.Units)
                {
                    if (isExtract && u is TUnit)
                        action(u as TUnit);
                    else
                        this.SearchBy<TUnit>(u,action);
                }
            }
        }

    }
}
