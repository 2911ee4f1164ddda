/*
 * Opens a settings dialog for an effect type, hands it a filter and the bitmap, waits for the
 * modal result, and on OK applies the filter to the document and stores it back. Preview asks
 * LP.GetPreviewIndex for the effect's index and routes to one of three paths: Preview1 picks a
 * dialog by effect type, Preview2 uses dialogs that return a finished bitmap, and Preview0 uses
 * the numbered preview forms. All three take their filter from GetFilter, which reads it from the
 * document if there is one, else from the collection, cloned on request and put in preview mode.
 * Dialogs are kept in fields, built on first use and reused on later calls. Exceptions are shown
 * through MyMsgBox.ErrorBoxDev and end with a false result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PopArtLibrary;
using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>
    /// Owns one instance of each settings dialog for as long as the handler lives, so a dialog
    /// shown again for a later effect is the same form object as before.
    /// </summary>
    class PreviewHandler
    {
        /// <summary>
        /// Numbered forms used by Preview0; the number in each name is the preview index that
        /// selects it, so index 26 shows previewForm26.
        /// </summary>
        PreviewForm1 previewForm1 = null;
        PreviewForm2 previewForm2 = null;
        PreviewForm3 previewForm3 = null;
        PreviewForm4 previewForm4 = null;
        PreviewForm5 previewForm5 = null;
        PreviewForm6 previewForm6 = null;
        /// <summary>
        /// This field has the same name as its type, so in the methods PreviewForm16 used as a
        /// value is this field, and after new it is the type.
        /// </summary>
        PreviewForm16 PreviewForm16 = null;
        PreviewForm26 previewForm26 = null;
        PreviewForm36 previewForm36 = null;
        PreviewForm45 previewForm45 = null;
        /// <summary>
        /// Dialogs for Preview1 and Preview2, each built the first time one of its effect types is
        /// previewed.
        /// </summary>
        GalleryWrapForm galleryWrapForm = null;
        /// <summary>
        /// One clip-art dialog shared by SexyPopArt, PopArt, PopArtMulti and all the TomSlaughter
        /// variants in Preview1.
        /// </summary>
        ClipArtSelectionForm tomSlaughterForm = null;
        LichtensteinForm lichtensteinForm = null;
        AsciiArtForm asciiArtForm = null;
        PartyForm partyForm = null;
        BasicEffectForm basicEffectForm = null;
        /// <summary>
        /// A second BasicEffectForm kept apart from basicEffectForm, so NeonGlow2 and BasicEffect
        /// each reuse their own dialog instance.
        /// </summary>
        BasicEffectForm neonGlow2Form = null;
        PictureFrameForm pictureFrameForm = null;
        TessellationForm tessellationForm = null;
        TextureForm textureForm = null;
        CustomFilterForm customFilterForm = null;
        LinearGradientForm linearGradientForm = null;
        CurvesForm curvesForm = null;
        LevelsForm levelsForm = null;
        /// <summary>
        /// grammyArtForm, typoEffectForm, puzzleForm, polaroidForm and galateaForm serve Preview2,
        /// which reads a result bitmap back from them after OK.
        /// </summary>
        GrammyArtForm grammyArtForm = null;
        TypoEffectForm typoEffectForm = null;
        PuzzleForm puzzleForm = null;
        PolaroidForm polaroidForm = null;
        GalateaForm galateaForm = null;
        FlagsForm flagsForm = null;
        GridLinesForm gridLinesForm = null;
        MCGradientForm mcGradientForm = null;
        MCShapeForm mcShapeForm = null;
        ShapeForm shapeForm = null;
        MCEscherForm mcEscherForm = null;
        RotateForm rotateForm = null;
        SolidColorForm solidColorForm = null;
        BrushForm brushForm = null;
        /// <summary>
        /// Keeps its own filter, which Preview1 copies out after OK instead of passing one in.
        /// </summary>
        AdvancedMultiplyForm advancedMultiplyForm = null;

        /// <summary>
        /// Builds the first four numbered preview forms ahead of time so their first Preview0 call
        /// skips construction. Calling it is optional, since Preview0 builds any of these forms
        /// itself when the field is still null.
        /// </summary>
        public void Init()
        {
            previewForm1 = new PreviewForm1(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
            previewForm2 = new PreviewForm2(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
            // PreviewForm3 takes no settings object or help delegate, unlike the other numbered
            // forms.
            previewForm3 = new PreviewForm3();
            previewForm4 = new PreviewForm4(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
        }

        /// <summary>
        /// Returns true only when the user confirmed the dialog with OK. clipArtItems is used only
        /// on the Preview1 path, and cloneFilter is ignored on the Preview2 path, which always
        /// works on a clone.
        /// </summary>
        public bool Preview(Form form, Document doc, FilterCollection filterCollection, EffectType effectType, Bitmap bm, List<ClipArtItem> clipArtItems, bool cloneFilter)
        {
            try
            {
                // For example, -1 goes to Preview1, -2 goes to Preview2, and 0, 4 or 45 go to
                // Preview0, which treats 0 as the case with no dialog.
                int previewIndex = LP.GetPreviewIndex(effectType);

                if (previewIndex == -1)
                {
                    return Preview1(form, doc, filterCollection, effectType, bm, clipArtItems, cloneFilter);
                }
                else if (previewIndex == -2)
                {
                    return Preview2(form, doc, filterCollection, effectType, bm);
                }
                else return Preview0(form, doc, filterCollection, effectType, bm, cloneFilter);
            }
            catch (Exception ex)
            {
                // Errors raised while choosing or running a path are reported here, and the call
                // falls through to false.
                MyMsgBox.ErrorBoxDev(ex);
            }
            return false;
        }

        /// <summary>
        /// Shows the numbered preview form matching the effect's index, restores the last saved
        /// settings into the filter beforehand, and saves them again on OK. A return of true means
        /// the filter was confirmed. Index 0 means no dialog: the document's own filter is applied
        /// at once and false is returned.
        /// </summary>
        public bool Preview0(Form form, Document doc, FilterCollection filterCollection, EffectType effectType, Bitmap bm, bool cloneFilter)
        {
            Cursor origCursor = form.Cursor;
            bool filterOK = false;

            try
            {
                int previewIndex = LP.GetPreviewIndex(effectType);

                // Index 0 applies without a dialog. The -1 and -2 checks cover direct calls, since
                // Preview never sends those indexes here. With no document, nothing happens and
                // false is returned.
                if (previewIndex == 0 || previewIndex == -1 || previewIndex == -2)
                {
                    if (doc != null)
                        doc.Apply(doc.GetFilter(effectType));
                    return filterOK;
                }

                DialogResult result = DialogResult.Cancel;

                // A null filter ends the call before the cursor is changed, so nothing needs
                // restoring on that early return.
                IFilter filter = GetFilter(doc, filterCollection, effectType, cloneFilter);
                if (filter == null) return filterOK;
                try
                {
                    // Settings are stored per effect under a key built from the enum name, for
                    // example Settings_Curves for EffectType.Curves. If reading or parsing them
                    // fails, the filter keeps its current values.
                    filter.GetFilterInfo().Open(FormMain.settings.GetString("Settings_" + effectType.ToString()), false);
                }
                catch { }

                // The wait cursor covers form construction, which can take a moment the first time
                // a form is built.
                form.Cursor = Cursors.WaitCursor;

                if (previewIndex == 1)
                {
                    // Built only on first use; later calls reuse this instance and just replace
                    // its Filter and Image.
                    if (previewForm1 == null)
                        previewForm1 = new PreviewForm1(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm1.Filter = filter;
                    previewForm1.Image = bm;
                    // Restored before ShowDialog because that call blocks until the dialog closes,
                    // and the cursor should not stay busy during it.
                    form.Cursor = origCursor;
                    result = previewForm1.ShowDialog();
                }
                else if (previewIndex == 2)
                {
                    if (previewForm2 == null)
                        previewForm2 = new PreviewForm2(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm2.Filter = filter;
                    previewForm2.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm2.ShowDialog();
                }
                else if (previewIndex == 3)
                {
                    if (previewForm3 == null)
                        previewForm3 = new PreviewForm3();
                    previewForm3.Filter = filter;
                    previewForm3.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm3.ShowDialog();
                }
                else if (previewIndex == 4)
                {
                    if (previewForm4 == null)
                        previewForm4 = new PreviewForm4(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm4.Filter = filter;
                    previewForm4.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm4.ShowDialog();
                }
                else if (previewIndex == 5)
                {
                    if (previewForm5 == null)
                        previewForm5 = new PreviewForm5(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm5.Filter = filter;
                    previewForm5.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm5.ShowDialog();
                }
                else if (previewIndex == 6)
                {
                    if (previewForm6 == null)
                        previewForm6 = new PreviewForm6(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm6.Filter = filter;
                    previewForm6.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm6.ShowDialog();
                }
                else if (previewIndex == 16)
                {
                    if (PreviewForm16 == null)
                        PreviewForm16 = new PreviewForm16(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    PreviewForm16.Filter = filter;
                    PreviewForm16.Image = bm;
                    form.Cursor = origCursor;
                    result = PreviewForm16.ShowDialog();
                }
                else if (previewIndex == 26)
                {
                    if (previewForm26 == null)
                        previewForm26 = new PreviewForm26(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm26.Filter = filter;
                    previewForm26.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm26.ShowDialog();
                }
                else if (previewIndex == 36)
                {
                    if (previewForm36 == null)
                        previewForm36 = new PreviewForm36(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm36.Filter = filter;
                    previewForm36.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm36.ShowDialog();
                }
                else if (previewIndex == 45)
                {
                    if (previewForm45 == null)
                        previewForm45 = new PreviewForm45(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    previewForm45.Filter = filter;
                    previewForm45.Image = bm;
                    form.Cursor = origCursor;
                    result = previewForm45.ShowDialog();
                }
 
                // Any index not matched above leaves result as Cancel, so a cloned filter is
                // disposed and nothing is applied.
                if (result == DialogResult.OK)
                {
                    // Repaints the owner form, which the closed dialog covered, before the
                    // document is changed.
                    form.Refresh();

                    try
                    {
                        // Saved only on OK, so a cancelled dialog leaves the previous stored
                        // settings for the next Open. A failure here does not stop the filter from
                        // being applied.
                        FormMain.settings.SetString("Settings_" + effectType.ToString(), filter.GetFilterInfo().Save());
                    }
                    catch { }

                    if (doc != null)
                    {
                        // GetFilter put the filter in preview mode, and it is switched back before
                        // the document applies it.
                        filter.IsPreview(false);
                        doc.Apply(filter);
                    }

                    // A filter that was not cloned is already the instance held by the document or
                    // collection, so only a clone has to be written back for the effect type.
                    if (cloneFilter)
                    {
                        if (doc != null)
                            doc.filterCollection.SetFilter(effectType, filter);
                        else
                            filterCollection.SetFilter(effectType, filter);
                    }
                    // Set last, so an exception in any step above leaves the result false.
                    filterOK = true;
                }
                else
                {
                    // On cancel the filter is disposed only if it was cloned; otherwise it is the
                    // instance still held by the document or collection.
                    if (cloneFilter)
                        filter.Dispose();
                    filter = null;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            // Runs after the catch as well, so the owner's cursor is restored even when a dialog
            // threw.
            form.Cursor = origCursor;

            return filterOK;
        }

        /// <summary>
        /// Shows the dialog tied to a specific effect type and returns true on OK, after applying
        /// the filter and, if it was cloned, storing it back. Unlike Preview0, it neither reads nor
        /// writes Settings_ entries. Several effect types can share one dialog, and an effect type
        /// that matches no branch shows nothing.
        /// </summary>
        public bool Preview1(Form form, Document doc, FilterCollection filterCollection, EffectType effectType, Bitmap bm, List<ClipArtItem> clipArtItems, bool cloneFilter)
        {
            Cursor origCursor = form.Cursor;
            bool filterOK = false;

            try
            {
                DialogResult result = DialogResult.Cancel;

                IFilter filter = GetFilter(doc, filterCollection, effectType, cloneFilter);
                if (filter == null) return filterOK;

                form.Cursor = Cursors.WaitCursor;

                // Each branch calls Init on every showing, not only when the form is created, and
                // it does so before Filter and Image are set.
                if (effectType == EffectType.AsciiArt)
                {
                    if (asciiArtForm == null)
                        asciiArtForm = new AsciiArtForm();
                    asciiArtForm.Init();
                    asciiArtForm.Filter = filter;
                    asciiArtForm.Image = bm;
                    result = asciiArtForm.ShowDialog();
                }
                else if (effectType == EffectType.BasicEffect)
                {
                    if (basicEffectForm == null)
                        basicEffectForm = new BasicEffectForm();
                    // This dialog and the NeonGlow2 one receive the shared settings and help
                    // delegate through Init rather than through the constructor.
                    basicEffectForm.Init(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    basicEffectForm.Filter = filter;
                    basicEffectForm.Image = bm;
                    result = basicEffectForm.ShowDialog();
                }
                else if (effectType == EffectType.NeonGlow2)
                {
                    if (neonGlow2Form == null)
                        neonGlow2Form = new BasicEffectForm();
                    neonGlow2Form.Init(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    neonGlow2Form.Filter = filter;
                    neonGlow2Form.Image = bm;
                    result = neonGlow2Form.ShowDialog();
                }
                else if (effectType == EffectType.Curves)
                {
                    if (curvesForm == null)
                        curvesForm = new CurvesForm();
                    curvesForm.Init();
                    curvesForm.Filter = filter;
                    curvesForm.Image = bm;
                    result = curvesForm.ShowDialog();
                }
                else if (effectType == EffectType.AutoLevels)
                {
                    if (levelsForm == null)
                        levelsForm = new LevelsForm();
                    levelsForm.Init();
                    levelsForm.Filter = filter;
                    levelsForm.Image = bm;
                    result = levelsForm.ShowDialog();
                }
                else if (effectType == EffectType.FlagWhite2Black || effectType == EffectType.FlagWhite2Green)
                {
                    if (flagsForm == null)
                        flagsForm = new FlagsForm();
                    flagsForm.Init();
                    flagsForm.Filter = filter;
                    flagsForm.Image = bm;
                    result = flagsForm.ShowDialog();
                }
                else if (effectType == EffectType.PictureFrame)
                {
                    if (pictureFrameForm == null)
                        pictureFrameForm = new PictureFrameForm();
                    pictureFrameForm.Init();
                    pictureFrameForm.Filter = filter;
                    pictureFrameForm.Image = bm;
                    result = pictureFrameForm.ShowDialog();
                }
                else if (effectType == EffectType.GalleryWrap)
                {
                    if (galleryWrapForm == null)
                        galleryWrapForm = new GalleryWrapForm();
                    galleryWrapForm.Init();
                    galleryWrapForm.Filter = filter;
                    galleryWrapForm.Image = bm;
                    result = galleryWrapForm.ShowDialog();
                }
                else if (effectType == EffectType.GridLines)
                {
                    if (gridLinesForm == null)
                        gridLinesForm = new GridLinesForm();
                    gridLinesForm.Init();
                    gridLinesForm.Filter = filter;
                    gridLinesForm.Image = bm;
                    result = gridLinesForm.ShowDialog();
                }
                else if (effectType==EffectType.SexyPopArt || effectType == EffectType.TomSlaughter || effectType==EffectType.TomSlaughterClipArt || effectType==EffectType.TomSlaughterBlackAndWhite || effectType==EffectType.TomSlaughterRetro || effectType==EffectType.PopArt || effectType==EffectType.PopArtMulti)
                {
                    // clipArtItems reaches this form only through its constructor, so only the
                    // list from the call that first builds it is passed.
                    if (tomSlaughterForm == null)
                        tomSlaughterForm = new ClipArtSelectionForm(clipArtItems);
                    tomSlaughterForm.Init();
                    tomSlaughterForm.Filter = filter;
                    tomSlaughterForm.Image = bm;
                    result = tomSlaughterForm.ShowDialog();
                }
                else if (effectType == EffectType.Lichtenstein)
                {
                    if (lichtensteinForm == null)
                        lichtensteinForm = new LichtensteinForm();
                    lichtensteinForm.Init();
                    lichtensteinForm.Filter = filter;
                    lichtensteinForm.Image = bm;
                    result = lichtensteinForm.ShowDialog();
                }
                else if (effectType == EffectType.MCEscher)
                {
                    if (mcEscherForm == null)
                        mcEscherForm = new MCEscherForm();
                    mcEscherForm.Init();
                    mcEscherForm.Filter = filter;
                    mcEscherForm.Image = bm;
                    result = mcEscherForm.ShowDialog();
                }
                else if (effectType == EffectType.LinearGradient)
                {
                    if (linearGradientForm == null)
                        linearGradientForm = new LinearGradientForm();
                    linearGradientForm.Init(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    linearGradientForm.Filter = filter;
                    linearGradientForm.Image = bm;
                    result = linearGradientForm.ShowDialog();
                }
                else if (effectType == EffectType.MCGradient || effectType == EffectType.ColorTable)
                {
                    if (mcGradientForm == null)
                        mcGradientForm = new MCGradientForm();
                    mcGradientForm.Init(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp));
                    mcGradientForm.Filter = filter;
                    mcGradientForm.Image = bm;
                    result = mcGradientForm.ShowDialog();
                }
                else if (effectType == EffectType.MCShape)
                {
                    if (mcShapeForm == null)
                        mcShapeForm = new MCShapeForm();
                    mcShapeForm.Init();
                    mcShapeForm.Filter = filter;
                    mcShapeForm.Image = bm;
                    result = mcShapeForm.ShowDialog();
                }
                else if (effectType == EffectType.FWShape || effectType == EffectType.ShapeEffect)
                {
                    if (shapeForm == null)
                        shapeForm = new ShapeForm(FormMain.staticVariables, new HelpDelegate(FormMain.ShowHelp), null);
                    shapeForm.Init();
                    shapeForm.Filter = filter;
                    shapeForm.Image = bm;
                    result = shapeForm.ShowDialog();
                }
                else if (effectType == EffectType.Party || effectType == EffectType.Birthday || effectType == EffectType.WisdomTeeth)
                {
                    if (partyForm == null)
                        partyForm = new PartyForm();
                    partyForm.Init();
                    partyForm.Filter = filter;
                    partyForm.Image = bm;
                    result = partyForm.ShowDialog();
                }
                else if (effectType == EffectType.TessellationTriangle ||
                    effectType == EffectType.TessellationTriangleClock ||
                    effectType == EffectType.TessellationTriangleAnti)
                {
                    if (tessellationForm == null)
                        tessellationForm = new TessellationForm();
                    tessellationForm.Init();
                    tessellationForm.Filter = filter;
                    tessellationForm.Image = bm;
                    result = tessellationForm.ShowDialog();
                }
                else if (effectType == EffectType.Textures)
                {
                    if (textureForm == null)
                        textureForm = new TextureForm();
                    textureForm.Init();
                    textureForm.Filter = filter;
                    textureForm.Image = bm;
                    result = textureForm.ShowDialog();
                }
                else if (effectType == EffectType.CustomFilter)
                {
                    if (customFilterForm == null)
                        customFilterForm = new CustomFilterForm();
                    customFilterForm.Init();
                    customFilterForm.Filter = filter;
                    customFilterForm.Image = bm;
                    result = customFilterForm.ShowDialog();
                }
                else if (effectType == EffectType.ROTATEBYANGLE)
                {
                    if (rotateForm == null)
                        rotateForm = new RotateForm();
                    rotateForm.Init();
                    rotateForm.Filter = filter;
                    rotateForm.Image = bm;
                    result = rotateForm.ShowDialog();
                }
                else if (effectType == EffectType.SolidColor)
                {
                    if (solidColorForm == null)
                        solidColorForm = new SolidColorForm();
                    solidColorForm.Init();
                    solidColorForm.Filter = filter;
                    solidColorForm.Image = bm;
                    result = solidColorForm.ShowDialog();
                }
                else if (effectType == EffectType.BRUSH)
                {
                    if (brushForm == null)
                    {
                        brushForm = new BrushForm();
                        // Init fills the form's effect list and raises FilterChanged, whose handler
                        // needs the brush, while the Filter setter reads that list. So the first
                        // time the brush is handed over before Init: the setter keeps it, stops at
                        // the empty list and leaves the form updating, so Init's event is ignored.
                        try
                        {
                            // The cast throws InvalidCastException if the filter is not a
                            // FrameBrush. Only ArgumentOutOfRangeException is caught locally, so
                            // any other exception goes to the outer catch.
                            brushForm.Filter = (FrameBrush)filter;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                    }
                    brushForm.Init();
                    // Assigned again after Init so that the form now takes the brush with its
                    // effect list filled.
                    brushForm.Filter = (FrameBrush)filter;
                    brushForm.Image = bm;
                    result = brushForm.ShowDialog();
                }
                else if (effectType == EffectType.AdvancedMultiply)
                {
                    // The form keeps its own filter, so on OK a copy of it is the result.
                    if (advancedMultiplyForm == null)
                        advancedMultiplyForm = new AdvancedMultiplyForm();
                    // No Filter is assigned here, so the filter from GetFilter plays no part in
                    // the dialog.
                    advancedMultiplyForm.Init();
                    advancedMultiplyForm.Image = bm;
                    result = advancedMultiplyForm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // The filter from GetFilter is disposed and replaced, so from here on it
                        // is the form's copy that is applied and stored.
                        filter.Dispose();
                        filter = advancedMultiplyForm.Filter.Clone();
                    }
                }

                // An effect type that matches no branch leaves result as Cancel, so a cloned filter
                // is disposed.
                if (result == DialogResult.OK)
                {
                    // From here on the flow matches Preview0: repaint, leave preview mode, apply,
                    // and write back a cloned filter.
                    form.Refresh();

                    if (doc != null)
                    {
                        filter.IsPreview(false);
                        doc.Apply(filter);
                    }

                    if (cloneFilter)
                    {
                        if (doc != null)
                            doc.filterCollection.SetFilter(effectType, filter );
                        else
                            filterCollection.SetFilter(effectType, filter);
                    }
                    filterOK = true;
                }
                else
                {
                    // As in Preview0, only a clone is disposed on cancel, because an uncloned
                    // filter still belongs to the document or collection.
                    if (cloneFilter)
                        filter.Dispose();
                    filter = null;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            form.Cursor = origCursor;

            return filterOK;
        }

        /// <summary>
        /// Shows dialogs that produce a finished bitmap. On OK, that bitmap is applied to the
        /// document through a CloneImage filter, and the filter is stored for the effect type.
        /// There is no cloneFilter parameter because the filter is always cloned: a confirmed one
        /// is stored and a cancelled one is disposed.
        /// </summary>
        public bool Preview2(Form form, Document doc, FilterCollection filterCollection, EffectType effectType, Bitmap bm)
        {
            Cursor origCursor = form.Cursor;
            form.Cursor = Cursors.WaitCursor;

            bool filterOK = false;

            try
            {
                // Cloning here is what allows the unconditional SetFilter on OK and Dispose on
                // cancel further down.
                IFilter filter = GetFilter(doc, filterCollection, effectType, true);
                if (filter == null)
                    return filterOK;

                // Holds whichever dialog was chosen, so a single ShowDialog call serves all five
                // dialog types.
                Form form2=null;

                if (effectType == EffectType.GalateaArt)
                {
                    if (galateaForm == null)
                        galateaForm = new GalateaForm();
                    galateaForm.Init();
                    galateaForm.Filter = filter;
                    galateaForm.Image = bm;
                    form2 = galateaForm;
                }
                else if (effectType == EffectType.GrammyArt)
                {
                    if (grammyArtForm == null)
                        grammyArtForm = new GrammyArtForm();
                    grammyArtForm.Init();
                    grammyArtForm.Filter = filter;
                    grammyArtForm.Image = bm;
                    form2 = grammyArtForm;
                }
                else if (effectType == EffectType.TypoArt)
                {
                    if (typoEffectForm == null)
                        typoEffectForm = new TypoEffectForm();
                    typoEffectForm.Init();
                    typoEffectForm.Filter = filter;
                    typoEffectForm.Image = bm;
                    form2 = typoEffectForm;
                }
                else if (effectType == EffectType.PuzzleEffect)
                {
                    if (puzzleForm == null)
                        puzzleForm = new PuzzleForm();
                    puzzleForm.Init();
                    puzzleForm.Filter = filter;
                    puzzleForm.Image = bm;
                    form2 = puzzleForm;
                }
                else  if (effectType == EffectType.PolaroidFx || 
                        effectType == EffectType.ColorPencilEffect ||
                        effectType == EffectType.CrayonEffect || 
                        effectType == EffectType.BrushStrokeEffect || 
                        effectType == EffectType.WaterColorEffect || 
                        effectType == EffectType.DrawingEffect ||
                        effectType == EffectType.OilPaintingEffect)
                {
                    if (polaroidForm == null)
                        polaroidForm = new PolaroidForm();
                    polaroidForm.Init();
                    polaroidForm.Filter = filter;
                    polaroidForm.Image = bm;
                    form2 = polaroidForm;
                }

                // Restored before the null check, so the early return for an unmatched effect type
                // also leaves the cursor as it was.
                form.Cursor = origCursor;

                // An effect type that matches no branch shows nothing and returns false.
                if (form2 == null) return false;

                try
                {
                    DialogResult result;
                    // The inner try reports dialog and apply errors itself, so the outer catch
                    // handles only failures in getting the filter or setting up the forms.
                    result = form2.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        form.Refresh();

                        if (doc != null)
                        {
                            Bitmap bmResult = null;
                            // The result bitmap is read from the same dialog the effect type chose
                            // above. Four dialogs expose it through Image after closing, while the
                            // Polaroid group computes it from the source with GetResult.
                            if (effectType == EffectType.GalateaArt)
                            {
                                bmResult = galateaForm.Image;
                            }
                            else if (effectType == EffectType.GrammyArt)
                            {
                                bmResult = grammyArtForm.Image;
                            }
                            else if (effectType == EffectType.TypoArt)
                            {
                                bmResult = typoEffectForm.Image;
                            }
                            else if (effectType == EffectType.PuzzleEffect)
                            {
                                bmResult = puzzleForm.Image;
                            }
                            else if (effectType == EffectType.PolaroidFx ||
                                effectType == EffectType.ColorPencilEffect ||
                                effectType == EffectType.CrayonEffect ||
                                effectType == EffectType.BrushStrokeEffect ||
                                effectType == EffectType.WaterColorEffect ||
                                effectType == EffectType.DrawingEffect ||
                                effectType == EffectType.OilPaintingEffect)
                            {
                                bmResult = polaroidForm.GetResult(bm);
                            }

                            // With no result bitmap the document is left unchanged, but the filter
                            // is still stored below and true is returned.
                            if (bmResult != null)
                            {
                                // CloneImage wraps the bitmap in a filter so the document can take
                                // it through the same Apply call used for ordinary filters. It is
                                // disposed as soon as Apply returns.
                                CloneImage filter2 = new CloneImage(effectType, bmResult);
                                doc.Apply(filter2);
                                filter2.Dispose();
                                filter2 = null;
                            }
                        }

                        // Stored whether or not a document exists, which differs from Preview0 and
                        // Preview1, where storing depends on cloneFilter.
                        if (doc != null)
                            doc.filterCollection.SetFilter(effectType, filter);
                        else
                            filterCollection.SetFilter(effectType, filter);

                        filterOK = true;
                    }
                    else
                    {
                        // Disposing is allowed because this filter is always a clone, so the
                        // document and collection keep their own instance.
                        filter.Dispose();
                        filter = null;
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(ex);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            form.Cursor = origCursor;

            return filterOK;
        }

        /// <summary>
        /// The answer comes only from TomSlaughter.IsTomSlaughter for the effect type.
        /// </summary>
        public bool NeedClipArt(EffectType effectType)
        {
            return (TomSlaughter.IsTomSlaughter(effectType));
        }

        /// <summary>
        /// Returns the filter for an effect type, taken from the document if one is given,
        /// otherwise from the collection, and null when both are null. With cloneFilter set the
        /// caller gets its own copy; without it the caller gets the shared instance.
        /// </summary>
        IFilter GetFilter(Document doc, FilterCollection filterCollection, EffectType effectType, bool cloneFilter)
        {
            IFilter filter = null;

            try
            {
                if (doc != null)
                {
                    // If the source returns null and cloneFilter is set, Clone throws. The catch
                    // shows the error and null is returned, and callers then stop without showing
                    // a dialog.
                    filter = cloneFilter ? doc.GetFilter(effectType).Clone() : doc.GetFilter(effectType);
                }
                else if (filterCollection != null)
                {
                    filter = cloneFilter ? filterCollection.GetFilter(effectType).Clone() : filterCollection.GetFilter(effectType);
                }
                // Every caller must switch the filter out of preview mode before applying it to
                // the document.
                if (filter != null)
                    filter.IsPreview(true);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }

            return filter;
        }

    }
}
