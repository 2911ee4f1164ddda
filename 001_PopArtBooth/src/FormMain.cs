/*
 * Main window of a webcam photo booth. It builds a DirectShow capture graph that shows a live
 * preview in videoPanel and, through the ISampleGrabberCB callback, copies one RGB24 frame per
 * shot into a byte buffer. A shot starts in TakePicture, optionally after a countdown driven by
 * timer1. TakeThePicture arms the grabber, BufferCB copies the frame on the streaming thread and
 * posts OnCaptureDone to the UI thread, and OnCaptureDone wraps the bytes in a Bitmap and pushes
 * it onto the front of the wcImages history. Convert then renders the image at srcIndex through
 * the pop-art filter chosen in cmbAndyWarhol or through up to two effect filters, optionally tiled
 * into a collage, shows the result as dstImg and, after a shot, may save and print it. wcImages is
 * shared state: AddImage shifts it, while SetIndex, FreeMemory and RemoveBadWebcamImages prune it,
 * and the updating flag mutes control event handlers while code sets control values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Threading;
using System.Media;
using Microsoft.Win32;

using DShowNET;
using DShowNET.Device;

using FotoviewLibrary;
using PopArtLibrary;
using PopArtBooth.Controls;
using PopArtBooth.Properties;

namespace PopArtBooth
{
    public class FormMain : Form, ISampleGrabberCB
    {
        /// <summary>
        /// Message the filter graph posts to this form through SetNotifyWindow. It lies in the
        /// WM_APP range kept for application messages, and WndProc intercepts it before the base
        /// handler.
        /// </summary>
        const int WM_GRAPHNOTIFY = 0x00008001;
        /// <summary>
        /// Win32 window style bits. SetupVideoWindow passes WS_CHILD and WS_CLIPCHILDREN to
        /// IVideoWindow.put_WindowStyle so the video renderer becomes a child window of videoPanel.
        /// </summary>
        const int WS_CHILD = 0x40000000;
        const int WS_CLIPCHILDREN = 0x02000000;
        const int WS_CLIPSIBLINGS = 0x04000000;

        #region definitions
        /// <summary>
        /// Shared program state (language, registration type, settings store, maximum image size),
        /// created once per process. It is static so the static ShowHelp can reach it without a
        /// form instance.
        /// </summary>
        public static StaticVariables staticVariables = new StaticVariables(ProgramType.Booth, Application.StartupPath);

        /// <summary>
        /// Shortcut to the settings store held by staticVariables; every Get/Set call in this class
        /// goes through it.
        /// </summary>
        public static FotoviewLibrary.Settings settings
        {
            get
            {
                return staticVariables.settings;
            }
        }

        /// <summary>
        /// Slot in wcImages of the image being rendered. It is -1 until the first image arrives,
        /// and GetSrcImg returns null for it, so srcImg is null on an empty history.
        /// </summary>
        int srcIndex = -1;
        /// <summary>
        /// Capacity of the image history. Every scan of wcImages, the shift in AddImage and the
        /// removal in RemoveWebcamImageAt are bounded by it.
        /// </summary>
        public static int MAX_LEN = 400;
        /// <summary>
        /// Pixel budget for all bitmaps held by wcImages. FreeMemory releases source bitmaps from
        /// the oldest end until the total from GetPixels is no longer above it.
        /// </summary>
        int MAX_PIXELS = 61440000;
        /// <summary>
        /// Pixel budget for the extra images GetImages collects for combined pop art. Collecting
        /// stops once the running total reaches it.
        /// </summary>
        int MAX_WARHOL = 19200000;
        private static PopArtLibrary.FilterCollection filterCollection = new PopArtLibrary.FilterCollection();
        private static FotoviewLibrary.FormHelp formHelp;
        private FotoviewLibrary.FormAbout formAbout;
        /// <summary>
        /// Image history with the newest entry at slot 0. InitControls hands this same array to
        /// imagesControl, so shifts and removals made here are what the thumbnail strip shows after
        /// its Update call.
        /// </summary>
        readonly PopArtLibrary.WebcamImage[] wcImages = new PopArtLibrary.WebcamImage[MAX_LEN];
        /// <summary>
        /// Reads the project resources that hold the camera sounds and the green and red shutter
        /// button images.
        /// </summary>
        readonly ComponentResourceManager resources = new ComponentResourceManager(typeof(PopArtBooth.Properties.Resources));
        /// <summary>
        /// Set while code assigns control values. The SelectedIndexChanged and CheckedChanged
        /// handlers return early while it is set, so programmatic changes do not re-render.
        /// </summary>
        bool updating;

        /// <summary>
        /// False from the moment a shot is armed until OnCaptureDone finishes. TakePicture ignores
        /// requests while it is false.
        /// </summary>
        bool canTakePicture = true;
        /// <summary>
        /// Start of the current countdown; timer1_Tick measures elapsed wall-clock time from it.
        /// </summary>
        DateTime startTime = DateTime.Now;

        /// <summary>
        /// Placeholder picture from an embedded resource. It is used when no capture graph exists.
        /// </summary>
        Bitmap webcamImg;
        /// <summary>
        /// Last output of Convert. Save, Print, the print page handler and the clipboard copy all
        /// read it.
        /// </summary>
        Bitmap dstImg;
        /// <summary>
        /// Shutter button images. CanTakePicture loads them from resources on first use.
        /// </summary>
        Bitmap greenImg;
        Bitmap redImg;
        /// <summary>
        /// Last JPEG quality chosen through btnSave_Click. The next two fields hold the GIF options
        /// the same way; all three are passed by reference to the quality dialogs and then to Save.
        /// </summary>
        int quality = 100;
        int threshold = 128;
        int dithering = 7;
        /// <summary>
        /// Path of the last manual save. GetDocumentName returns it while automatic saving is off
        /// and it is not empty.
        /// </summary>
        string fileName = "";
        DateTime lastPrintTime = DateTime.Now;
        /// <summary>
        /// Folder last chosen in btnOpenFolder_Click. It is read from and written back to settings.
        /// </summary>
        string inputFolder = @"C:\";

        /// <summary>
        /// True while a countdown runs. TakePicture refuses to start another shot during it.
        /// </summary>
        bool isCounting;
        /// <summary>
        /// Countdown length in seconds, taken as cmbTimer.SelectedIndex + 1.
        /// </summary>
        int totsec;
        /// <summary>
        /// Whole seconds elapsed since startTime, updated only when a second boundary is crossed.
        /// </summary>
        int seconds;
        /// <summary>
        /// Raised by Reload and InitCollage while they run. A countdown that ticks during that time
        /// stops, instead of taking the picture, and continuous mode is switched off.
        /// </summary>
        bool cancelPicture;

        /// <summary>
        /// Counter appended to output file names. Callers advance it before each automatic or
        /// manual save or print, and GetDocumentName advances it further until the path is free.
        /// </summary>
        int index;

        /// <summary>
        /// Dialogs kept for the life of the form. jpgForm and gifForm are passed by reference to
        /// the MyImage quality helpers, so any form those helpers store survives between saves.
        /// </summary>
        SaveImagesForm saveImagesForm;
        PreviewForm1 jpgForm;
        PreviewForm2 gifForm;
        PopArtLibrary.AndyWarholForm andyWarholForm;

        /// <summary>
        /// One pop-art filter per entry of cmbAndyWarhol, indexed by its SelectedIndex and created
        /// in InitControls. ChangeWarholProperties can swap an entry for an edited clone.
        /// </summary>
        PopArtLibrary.BasicWarhol[] basicWarhol = new PopArtLibrary.BasicWarhol[PopArtLibrary.BasicWarhol.FILTER_COUNT];

        /// <summary>
        /// Extra images and matching filter copies that GetImages builds for combined pop art,
        /// passed to BasicWarhol.Apply. Both stay null when fewer than two history images exist
        /// from srcIndex onward.
        /// </summary>
        Bitmap[] images;
        BasicWarhol[] bw;

        PhotoCollageForm photoCollageForm;
        /// <summary>
        /// Set once InitCollage has had its dialog accepted. While it is false, Convert and Reload
        /// open the collage dialog again.
        /// </summary>
        bool collageInitialized;

        /// <summary>
        /// Shutter, countdown-beep and last-second sounds. InitControls loads them once, and
        /// PlaySound plays them only when btnSound is checked.
        /// </summary>
        System.Media.SoundPlayer camera;
        System.Media.SoundPlayer beep;
        System.Media.SoundPlayer dindong;

        #region Webcam
        /// <summary>
        /// Frame size of the capture format. SetImageSizeText reads it from videoInfoHeader, and
        /// these defaults apply until a device is set up.
        /// </summary>
        private int videoWidth = 400;
        private int videoHeight = 300;

        // Private member vars
        private ICaptureGraphBuilder2 capGraph = null;
        /// <summary>
        /// COM objects of the capture graph, created by CreateCaptureDevice and GetInterfaces and
        /// released in CloseInterfaces. mediaCtrl, videoWin and mediaEvt are casts of graphBuilder,
        /// and baseGrabFlt is a cast of sampGrabber, so those four are only set to null, never
        /// released separately.
        /// </summary>
        private IBaseFilter capFilter = null;
        private IGraphBuilder graphBuilder = null;
        private ISampleGrabber sampGrabber = null;
        private IMediaControl mediaCtrl = null;
        private IMediaEventEx mediaEvt = null;
        private IVideoWindow videoWin = null;

        private IBaseFilter baseGrabFlt = null;

        /// <summary>
        /// Format negotiated by the sample grabber. Its BmiHeader supplies width, height and image
        /// size, which TakeThePicture uses to size the buffer and OnCaptureDone uses to rebuild the
        /// frame.
        /// </summary>
        private VideoInfoHeader videoInfoHeader;

        /// <summary>
        /// Slot of the chosen device in capDevices. With -1 and several devices, InitWebCam asks
        /// the user to pick one.
        /// </summary>
        int devIndex = -1;
        DsDevice dev = null;

        /// <summary>
        /// Gate for BufferCB; true means no frame is wanted. TakeThePicture clears it, and BufferCB
        /// sets it again on the first frame it sees, so each shot copies a single frame.
        /// </summary>
        bool captured = true;
        /// <summary>
        /// Length of the last buffer handed to BufferCB.
        /// </summary>
        int bufferedSize = 0;
        /// <summary>
        /// Receives the grabbed frame's bytes. TakeThePicture allocates it, OnCaptureDone pins it,
        /// wraps it in a Bitmap and then sets it back to null.
        /// </summary>
        byte[] savedArray;

        // For selecting capture device
        ArrayList capDevices;
        #endregion
        #endregion

        #region FormMain
        /// <summary>
        /// Startup order matters here. The about form is shown as a splash before
        /// InitializeComponent. Controls are then built, settings loaded and the language applied
        /// while updating is true, and only after that is the webcam graph built. The splash is
        /// closed here and again from Application_Idle.
        /// </summary>
        public FormMain()
        {
            #region Programm
            try
            {
                // Reads the saved language, with English as the default, and writes it straight
                // back so the key exists in the store.
                staticVariables.language = settings.GetInt32("Language", (int)global::Language.English);
                settings.SetInt32("Language", staticVariables.language);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            #endregion

            Registration registration = new Registration();
            registration.GetRegCode(staticVariables);

            try
            {
                // The about form serves as a non-modal splash with its buttons hidden. Update
                // paints it immediately because the message loop is not running yet.
                formAbout = new FormAbout(staticVariables);
                formAbout.btnOK.Visible = formAbout.btnSystemInfo.Visible = false;
                formAbout.TopMost = true;
                formAbout.Show();
                formAbout.Update();

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            InitializeComponent();
            SortTabIndex sortTabIndex = new SortTabIndex();
            sortTabIndex.Sort(this);

            try
            {
                updating = true;
                // Same figure as MAX_WARHOL. It is set before InitControls hands staticVariables
                // to the controls.
                staticVariables.maxImageSize = 19200000;

                Text = settings.NAME_VERSION;
                InitControls();
                LoadSettings();

                Language(staticVariables.language, true);
                CloseAboutForm();
                // startUp true makes SetupGraph skip the capture pin properties dialog.
                InitWebCam(true);

                // When no grabber could be built, videoPanel shows the placeholder picture instead
                // of live video.
                if (sampGrabber == null)
                {
                    SetSampleImage(false);
                }

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            // Closing the splash is retried once the message loop idles, because the window handle
            // may not exist yet at this point.
            Application.Idle += new EventHandler(Application_Idle);
            updating = false;
        }

        /// <summary>
        /// Closes the splash only after the handle exists, then unsubscribes. Removing a new
        /// delegate instance works because delegates compare equal when target and method match.
        /// </summary>
        void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                if (IsHandleCreated)
                {
                    CloseAboutForm();
                    Application.Idle -= new EventHandler(Application_Idle);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }

        /// <summary>
        /// Safe to call repeatedly: formAbout is set to null after disposal, so a second call does
        /// nothing.
        /// </summary>
        void CloseAboutForm()
        {
            try
            {
                if (formAbout != null)
                {
                    formAbout.Close();
                    formAbout.Dispose();
                    formAbout = null;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }

        /// <summary>
        /// Fills the combo boxes with fixed ranges, creates one pop-art filter per index, hands
        /// wcImages to imagesControl, prepares the save options dialog and preloads the sounds. It
        /// runs from the constructor while updating is true, so the SelectedIndex assignments here
        /// do not render anything.
        /// </summary>
        private void InitControls()
        {
            try
            {
                #region Preview Control
                previewControl.Init(staticVariables);
                previewControl.ShowToolbar = false;
                previewControl.SizeMode = PictureBoxSizeMode.StretchImage;

                SetSizeMode();


                #endregion

                #region Timer
                this.cmbTimer.Items.Clear();
                // Items run from "1 sec" to "60 sec". TakePicture uses SelectedIndex + 1 as the
                // countdown, so the default index 2 means 3 seconds.
                for (int i = 0; i < 60; i++)
                {
                    this.cmbTimer.Items.Add((i + 1).ToString() + " sec");
                }
                this.cmbTimer.SelectedIndex = 2;
                #endregion

                #region BasicWarhol
                for (int i = 0; i < basicWarhol.Length; i++)
                {
                    basicWarhol[i] = new PopArtLibrary.BasicWarhol(staticVariables, i);
                }
                #endregion

                imagesControl.wcImages = wcImages;

                saveImagesForm = new SaveImagesForm();
                saveImagesForm.Init();

                #region Printers
                int printerIndex = -1;
                this.cmbPrinters.Items.Clear();
                int j = 0;
                // Selects the installed printer whose name matches printDocument's current
                // printer. If none matches, printerIndex stays -1 and the clamp turns it into the
                // first entry.
                foreach (string s in PrinterSettings.InstalledPrinters)
                {
                    this.cmbPrinters.Items.Add(s);
                    if (printerIndex == -1 && s == printDocument.PrinterSettings.PrinterName)
                    {
                        printerIndex = j;
                    }
                    j++;
                }
                this.cmbPrinters.SelectedIndex = Utility.Clamp(printerIndex, 0, this.cmbPrinters.Items.Count - 1);
                #endregion

                #region // widht & height & spacing //
                cmbWidth.Items.Clear();
                cmbHeight.Items.Clear();
                // Width and height items run from 1 to 100, so a collage dimension is
                // SelectedIndex + 1. The default indices 3 and 4 give a 4 by 5 grid.
                for (int i = 1; i <= 100; i++)
                {
                    cmbWidth.Items.Add(i.ToString());
                    cmbHeight.Items.Add(i.ToString());
                }
                cmbWidth.SelectedIndex = 3;
                cmbHeight.SelectedIndex = 4;

                cmbSpacing.Items.Clear();
                // Spacing items run from 0% to 100%, so the selected index equals the percentage
                // passed to Collage.
                for (int i = 0; i <= 100; i++)
                {
                    cmbSpacing.Items.Add(i.ToString() + "%");
                }
                cmbSpacing.SelectedIndex = 3;
                #endregion

                HideControls();

                camera = new System.Media.SoundPlayer(resources.GetStream("camera_click"));
                camera.Load();
                dindong = new System.Media.SoundPlayer(resources.GetStream("ding_dong"));
                dindong.Load();
                beep = new System.Media.SoundPlayer(resources.GetStream("beep_1"));
                beep.Load();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Shows only the option panel of the checked mode.
        /// </summary>
        void HideControls()
        {
            panelEffect.Visible = radioEffect.Checked;
            panelPopArt.Visible = radioPopArt.Checked;
        }
        #endregion

        #region WebCam
        /// <summary>
        /// Picks a capture device: the only one present, the previously chosen devIndex, or the
        /// user's choice in DeviceSelectorForm. It then builds and runs the graph through
        /// StartupVideo. Each failure writes a reason into the title and returns before a graph is
        /// built.
        /// </summary>
        void InitWebCam(bool startUp)
        {
            try
            {
                if (!DsUtils.IsCorrectDirectXVersion())
                {
                    Text = settings.NAME_VERSION + " - " + LP.Text(staticVariables.language, LanguageItem.li_DirectXindows95);
                    return;
                }

                if (!DsDev.GetDevicesOfCat(FilterCategory.VideoInputDevice, out capDevices))
                {
                    Text = settings.NAME_VERSION + " - " + LP.Text(staticVariables.language, LanguageItem.li_NoWebCam);
                    return;
                }

                // A single device is taken without asking, and devIndex is reset to 0.
                if (capDevices.Count == 1)
                {
                    devIndex = 0;
                    dev = capDevices[devIndex] as DsDevice;
                }
                else if (devIndex >= 0 && devIndex < capDevices.Count)
                {
                    dev = capDevices[devIndex] as DsDevice;
                }
                else
                {
                    // The selector runs modally. If it yields no device, dev stays null and the
                    // check below stops setup.
                    DeviceSelectorForm devForm = new DeviceSelectorForm(capDevices);
                    devForm.Init(staticVariables);
                    devForm.ShowDialog(this);
                    dev = devForm.SelectedDevice;
                    devIndex = devForm.SelectedIndex;
                }

                if (dev == null)
                {
                    Text = settings.NAME_VERSION + " - " + LP.Text(staticVariables.language, LanguageItem.li_NoWebCam);
                    return;
                }

                Text = settings.NAME_VERSION + " - " + dev.Name;

                // dev.Mon is the moniker that CreateCaptureDevice binds to the device's
                // IBaseFilter.
                StartupVideo(dev.Mon, startUp);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
            }
        }

        /// <summary>
        /// Applies a UI language. It returns early when the language is unchanged unless firstTime
        /// forces a refresh. It then sets the flag image and menu checkmarks, stores the choice and
        /// refills tooltips, labels and the pop-art list. The menu handlers pass true, so picking
        /// the current language again still refreshes everything.
        /// </summary>
        void Language(int lang, bool firstTime)
        {
            try
            {
                if (staticVariables.language == lang && !firstTime)
                {
                    return;
                }

                staticVariables.language = lang;
                if (staticVariables.language == (int)global::Language.Italian)
                {
                    btnLanguage.Image = menuItalian2.Image;
                }
                else if (staticVariables.language == (int)global::Language.Portuguese)
                {
                    btnLanguage.Image = menuPortuguese2.Image;
                }
                else if (staticVariables.language == (int)global::Language.Spanish)
                {
                    btnLanguage.Image = menuSpanish2.Image;
                }
                else if (staticVariables.language == (int)global::Language.French)
                {
                    btnLanguage.Image = menuFrench2.Image;
                }
                else if (staticVariables.language == (int)global::Language.German)
                {
                    btnLanguage.Image = menuGerman2.Image;
                }
                else if (staticVariables.language == (int)global::Language.Dutch)
                {
                    btnLanguage.Image = menuDutch2.Image;
                }
                else
                {
                    btnLanguage.Image = menuEnglish2.Image;
                }

                this.menuEnglish2.Checked = (staticVariables.language == (int)global::Language.English);
                this.menuDutch2.Checked = (staticVariables.language == (int)global::Language.Dutch);
                this.menuGerman2.Checked = (staticVariables.language == (int)global::Language.German);
                this.menuFrench2.Checked = (staticVariables.language == (int)global::Language.French);
                this.menuSpanish2.Checked = (staticVariables.language == (int)global::Language.Spanish);
                this.menuPortuguese2.Checked = (staticVariables.language == (int)global::Language.Portuguese);
                this.menuItalian2.Checked = (staticVariables.language == (int)global::Language.Italian);

                this.Refresh();

                this.Cursor = Cursors.WaitCursor;
                settings.SetInt32("Language", staticVariables.language);
                LP lp = new LP(staticVariables.language);

                this.btnOpen.ToolTipText = lp.Name(EffectType.et_Open);
                this.btnOpenFolder.ToolTipText = lp.Name(EffectType.et_OpenFolder);
                this.btnSave.ToolTipText = lp.Name(EffectType.et_Save);
                this.btnPageSetup.ToolTipText = lp.Name(EffectType.et_PageSetup);
                this.btnPrint.ToolTipText = lp.Name(EffectType.et_Print);
                this.btnPrintPreview.ToolTipText = lp.Name(EffectType.et_PrintPreview);
                this.btnCopy.ToolTipText = lp.Name(EffectType.et_Copy);
                this.btnProperties.ToolTipText = lp.Text(LanguageItem.li_Properties);
                this.btnSound.ToolTipText = lp.Text(LanguageItem.li_Sound);
                this.btnFlash.ToolTipText = lp.Text(LanguageItem.li_Flash);
                this.btnActualSize.ToolTipText = lp.Name(EffectType.et_ActualSize);
                this.btnFitToWindow.ToolTipText = lp.Name(EffectType.et_FitToWindow);
                this.btnClear.ToolTipText = lp.Text(LanguageItem.li_RemovePhotos);

                this.btnHelp.Text = lp.Name(EffectType.et_Help);
                this.btnLanguage.ToolTipText = lp.Name(EffectType.et_Language);

                this.menuEnglish2.Text = lp.MenuName(EffectType.et_English);
                this.menuGerman2.Text = lp.MenuName(EffectType.et_German);
                this.menuFrench2.Text = lp.MenuName(EffectType.et_French);
                this.menuSpanish2.Text = lp.MenuName(EffectType.et_Spanish);
                this.menuItalian2.Text = lp.MenuName(EffectType.et_Italian);
                this.menuPortuguese2.Text = lp.MenuName(EffectType.et_Portuguese);
                this.menuDutch2.Text = lp.MenuName(EffectType.et_Dutch);

                this.btnOrder.ToolTipText = lp.Name(EffectType.et_Order);
                this.btnEnterKey.ToolTipText = lp.Name(EffectType.et_RegisterKey);
                this.btnAbout.ToolTipText = lp.Name(EffectType.et_About);

                SetImageSizeText();
                colorAndPicker.Init(staticVariables);

                chkCombineImages.Text = lp.Text(LanguageItem.li_CombineMultiplePhotos);
                chkCollage.Text = lp.Text(LanguageItem.li_Collage);
                chkAdvanced.Text = lp.Text(LanguageItem.li_Advanced);
                lblWidth.Text = lp.Text(LanguageItem.li_Width);
                lblHeight.Text = lp.Text(LanguageItem.li_Height);
                lblSpacing.Text = lp.Text(LanguageItem.li_Spacing);

                chkTimer.Text = lp.Text(LanguageItem.li_UseATimer);
                chkContinuously.Text = lp.Text(LanguageItem.li_Continuously);
                chkSavePhotos.Text = lp.Text(LanguageItem.li_AutomaticallySavePhotos);
                chkPrintPhotos.Text = lp.Text(LanguageItem.li_AutomaticallyPrintPhotos);

                // This local shadows the file-name counter field of the same name. It keeps the
                // pop-art selection so it can be restored after the list is rebuilt.
                int index = this.cmbAndyWarhol.SelectedIndex;
                this.cmbAndyWarhol.Items.Clear();
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_Monochrome));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_FourColors));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_Contrast));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_BlackAndWhite));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_ColorfulMedley));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_WhiteAndBlack));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_EightColors));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_LighterDarker));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_SixBlocks));
                this.cmbAndyWarhol.Items.Add(lp.Name(EffectType.et_TwoColors));

                // Restores the previous selection when it is still in range; otherwise FourColors
                // is selected.
                this.cmbAndyWarhol.SelectedIndex = (index >= 0 && index < cmbAndyWarhol.Items.Count) ? index : (int)WarholIndex.FourColors;
                this.radioEffect.Text = lp.Text(LanguageItem.li_Effects);

                this.Refresh();
                this.effectControl1.Init(1);
                this.effectControl2.Init(2);

            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Copies the negotiated frame size into videoWidth and videoHeight and puts the device
        /// name and size in the title. It then resizes videoPanel to the rectangle
        /// Utility.FitPicture returns for a 260 x 196 area and wraps it in a border panel 4 pixels
        /// larger on each side.
        /// </summary>
        void SetImageSizeText()
        {
            try
            {
                if (dev == null || videoInfoHeader == null)
                {
                    Text = settings.NAME_VERSION + " - " + LP.Text(staticVariables.language, LanguageItem.li_NoWebCam);
                }
                else
                {
                    videoWidth = videoInfoHeader.BmiHeader.Width;
                    videoHeight = videoInfoHeader.BmiHeader.Height;

                    this.Text = settings.NAME_VERSION + " - " + dev.Name + " - " + videoWidth.ToString() + " x " + videoHeight.ToString() + " pixels";

                    // 260 x 196 is the size videoPanel is given in InitializeComponent.
                    Rectangle rect = new Rectangle(0, 0, 260, 196);

                    RectangleF rectF = Utility.FitPicture(rect, videoWidth, videoHeight, 0);

                    videoPanel.Left = 4;
                    videoPanel.Top = 4;
                    videoPanel.Width = (int)rectF.Width;
                    videoPanel.Height = (int)rectF.Height;

                    // The border panel is offset by the fitted rectangle's X and Y, so the video
                    // sits where FitPicture placed it within the area.
                    panelVideoBorder.Left = 8 + (int)rectF.X;
                    panelVideoBorder.Top = 8 + (int)rectF.Y;
                    panelVideoBorder.Width = videoPanel.Width + 8;
                    panelVideoBorder.Height = videoPanel.Height + 8;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Opens the folder browser at the current output folder; on cancel the text is left
        /// unchanged.
        /// </summary>
        void SetOutputFolder()
        {
            try
            {
                folderBrowserDialog.SelectedPath = txtOutputFolder.Text;
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    txtOutputFolder.Text = folderBrowserDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Only checks that the output folder exists, showing an error box and returning false when
        /// it does not.
        /// </summary>
        bool ImageData(bool checkDestination)
        {
            if (!Directory.Exists(txtOutputFolder.Text))
            {
                MyMsgBox.ErrorBox(this, LanguageItem.li_OutputFolderNotExist, staticVariables);
                return false;
            }
            return true;
        }
        #endregion

        #region Convert
        /// <summary>
        /// Core render step. In effect mode it chains the checked effect filters; in pop-art mode
        /// it applies one pop-art filter. If nothing produced a result, prev becomes a clone of
        /// srcImg. In effect mode with collage checked, the result is replaced by the advanced
        /// collage or by Collage(). print=true is passed after a new shot or opened file, and it is
        /// what triggers automatic save and print.
        /// </summary>
        void Convert(bool print)
        {
            if (srcImg == null)
            {
                return;
            }
            this.Refresh();
            this.Cursor = Cursors.WaitCursor;
            Bitmap prev = null;

            try
            {
                // effectControl1 runs first and effectControl2 works on its output, so the order
                // of the two controls is the order of the filters.
                if (radioEffect.Checked)
                {
                    if (this.effectControl1.Checked)
                    {
                        prev = ApplyEffect(effectControl1, prev);
                    }
                    if (this.effectControl2.Checked)
                    {
                        prev = ApplyEffect(effectControl2, prev);
                    }
                }
                else if (radioPopArt.Checked && cmbAndyWarhol.SelectedIndex != -1)
                {
                    prev = ApplyWarhol(prev, cmbAndyWarhol.SelectedIndex);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
            }

            // Any failure above leaves prev null, so this clone guarantees there is a bitmap to
            // display.
            if (prev == null) prev = (Bitmap)srcImg.Clone();

            // The advanced collage needs an accepted PhotoCollageForm. When InitCollage returns
            // false because its dialog was cancelled, the simple grid below is used instead.
            if (radioEffect.Checked && chkCollage.Checked)
            {
                bool go = false;
                if (chkAdvanced.Checked)
                {
                    go = true;
                    if (photoCollageForm == null || !collageInitialized)
                    {
                        go = InitCollage(false);
                    }
                }

                if (go)
                {
                    photoCollageForm.UpdateCollage(srcIndex, progressBarCollage);
                    prev = photoCollageForm.dstImg;
                }
                else
                {
                    // Grid size is SelectedIndex + 1 on each axis and spacing is the raw index,
                    // which equals the percent. A filter is passed only when its control is
                    // checked.
                    Bitmap col = Collage(
                        (effectControl1.Checked ? effectControl1.Filter : null),
                        (effectControl2.Checked ? effectControl2.Filter : null),
                        cmbWidth.SelectedIndex + 1,
                        cmbHeight.SelectedIndex + 1,
                        cmbSpacing.SelectedIndex,
                        colorAndPicker.Color);

                    // Collage returns null on failure, and then the effect result stays on screen.
                    if (col != null)
                    {
                        Utility.DisposeImage(ref prev);
                        prev = col;
                    }

                }
            }
            try
            {
                dstImg = prev;

                previewControl.FitPicture(dstImg, true);

                // Only print=true runs the automatic output. index is advanced once per shot
                // before GetDocumentName, which may advance it further to skip existing files.
                if (print)
                {
                    if (chkSavePhotos.Checked || chkPrintPhotos.Checked)
                    {
                        index++;

                        string documentName = GetDocumentName();
                        if (chkSavePhotos.Checked)
                        {
                            Save(documentName);
                        }
                        if (chkPrintPhotos.Checked)
                        {
                            Print(documentName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Draws the images from srcIndex onward into the cells that MultipyImages.Multiply lays
        /// out for an n x m grid with the given spacing, on a canvas of the returned size filled
        /// with backColor. Each cell records the history index it shows, and cells are matched to
        /// images by that index. After layout the progress bar is reset to count drawn cells.
        /// Example: n=4 and m=5 give Maximum = 20.
        /// </summary>
        Bitmap Collage(IFilter filter1, IFilter filter2, int n, int m, int spacing, Color backColor)
        {
            try
            {
                progressBarCollage.Minimum = 0;
                progressBarCollage.Maximum = (n * m);
                progressBarCollage.Value = 0;
                progressBarCollage.Visible = true;
                progressBarCollage.Refresh();
                Size size;
                PopArtLibrary.CollageItem[] multipliedRects = PopArtLibrary.MultipyImages.Multiply(out size, staticVariables, wcImages, srcIndex, n, m, spacing, progressBarCollage);

                progressBarCollage.Minimum = 0;
                progressBarCollage.Maximum = n * m;
                progressBarCollage.Value = 0;
                progressBarCollage.Refresh();

                // Canvas of the size Multiply computed, filled with the collage colour before any
                // cell is drawn.
                Bitmap prev = MyImage.NewImage(srcImg, size.Width, size.Height, backColor);

                Graphics graphics = Graphics.FromImage(prev);

                graphics.InterpolationMode = InterpolationMode.Bilinear;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;

                for (int i = srcIndex; i < MAX_LEN; i++)
                {
                    if (wcImages[i] != null)
                    {
                        // Read before drawing. Entries other than the current one that started
                        // with SrcNull set have their source and filtered bitmaps released after
                        // being drawn; the others only drop their filtered copy, and only when a
                        // filter was used.
                        bool wasSrcNull = wcImages[i].SrcNull;

                        for (int im = 0; im < multipliedRects.Length; im++)
                        {
                            if (multipliedRects[im] != null && multipliedRects[im].index == i)
                            {
                                // With no filter, the entry's unfiltered source is stretched into
                                // the cell; otherwise its filtered image for this filter pair is
                                // used.
                                if (filter1 == null && filter2 == null)
                                {
                                    graphics.DrawImage(wcImages[i].srcImg, multipliedRects[im].rect, 0, 0, wcImages[i].Width, wcImages[i].Height,
                                        GraphicsUnit.Pixel);
                                }
                                else
                                {
                                    Bitmap src = wcImages[i].dstImg(filter1, filter2);

                                    graphics.DrawImage(src, multipliedRects[im].rect, 0, 0, src.Width, src.Height,
                                        GraphicsUnit.Pixel);

                                }
                                IncreaseProgressBar();
                            }
                        }
                        // The current image at srcIndex is left untouched because Convert and the
                        // effect controls keep using it.
                        if (i > srcIndex)
                        {
                            if (wasSrcNull)
                            {
                                DisposeWebcamImage(i, false);
                            }
                            else if (filter1 != null || filter2 != null)
                            {
                                wcImages[i].DisposeDst();
                            }
                        }
                    }
                }

                graphics.Dispose();
                graphics = null;
                if (prev == null) prev = (Bitmap)srcImg.Clone();
                progressBarCollage.Visible = false;
                return prev;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            progressBarCollage.Visible = false;
            return null;
        }

        /// <summary>
        /// Advances the bar without passing Maximum and pumps messages so the window repaints
        /// during long draws. DoEvents also lets clicks and key presses run their handlers in the
        /// middle of the drawing loop.
        /// </summary>
        void IncreaseProgressBar()
        {
            try
            {
                if (progressBarCollage.Value < progressBarCollage.Maximum)
                {
                    progressBarCollage.Value++;
                    progressBarCollage.Refresh();
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// The first stage filters srcImg; a later stage filters prev and disposes it once the new
        /// bitmap exists. If Apply throws, prev is returned untouched. An unchecked control also
        /// returns prev unchanged.
        /// </summary>
        Bitmap ApplyEffect(EffectControl effectControl, Bitmap prev)
        {
            try
            {
                if (effectControl.Checked)
                {
                    effectControl.Filter.IsPreview(false);
                    if (prev == null)
                    {
                        return (effectControl.Filter.Apply(srcImg));
                    }
                    else
                    {
                        Bitmap bitmap;
                        bitmap = effectControl.Filter.Apply(prev);
                        prev.Dispose();
                        prev = null;
                        return bitmap;
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            return prev;
        }

        /// <summary>
        /// Only when combining is on: it discards the previous filter copies and collects every
        /// non-null history image from srcIndex onward, including the current one, each with a new
        /// copy of the chosen pop-art filter. With combining off it returns at once and images and
        /// bw keep their earlier values. Example: three 640x480 frames total 921600 pixels, well
        /// under the limit, so all three are kept.
        /// </summary>
        void GetImages(int warholFilter)
        {
            if (!chkCombineImages.Checked)
            {
                return;
            }

            try
            {
                // Old filter copies are disposed before the arrays are dropped.
                if (bw != null)
                {
                    for (int i = 0; i < bw.Length; i++)
                    {
                        if (bw[i] != null)
                        {
                            bw[i].Dispose();
                        }
                        bw[i] = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }

            images = null;
            bw = null;

            int pixels = 0;
            try
            {
                int count = 0;
                for (int i = srcIndex; i < MAX_LEN; i++)
                {
                    if (wcImages[i] != null)
                    {
                        count++;
                    }
                }

                // A single image gives nothing to combine, so images and bw stay null.
                if (count > 1)
                {
                    Bitmap[] tempImages = new Bitmap[count];
                    BasicWarhol[] tempWarhol = new BasicWarhol[count];
                    int found = 0;
                    for (int i = srcIndex; i < MAX_LEN; i++)
                    {
                        if (wcImages[i] != null)
                        {
                            tempImages[found] = GetSrcImg(i);
                            tempWarhol[found] = new BasicWarhol(staticVariables, basicWarhol[warholFilter].filter);
                            pixels += tempImages[found].Width * tempImages[found].Height;
                            found++;
                        }
                        // The limit is checked after each slot, so at least one image is always
                        // taken and the image that crosses the limit is kept.
                        if (found > 0 && pixels >= MAX_WARHOL)
                        {
                            break;
                        }
                    }

                    // When the loop stopped early, the arrays are trimmed to the number of images
                    // actually found.
                    if (count == found)
                    {
                        images = tempImages;
                        bw = tempWarhol;
                    }
                    else
                    {
                        images = new Bitmap[found];
                        bw = new BasicWarhol[found];
                        for (int i = 0; i < found; i++)
                        {
                            images[i] = tempImages[i];
                            bw[i] = tempWarhol[i];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Configures the selected filter for full output, the combine mode of chkCombineImages and
        /// disposeImages = true, gathers the extra images and applies it with images and bw. An
        /// index outside the filter array returns null, which Convert replaces with a clone of
        /// srcImg.
        /// </summary>
        Bitmap ApplyWarhol(Bitmap prev, int warholFilter)
        {
            try
            {
                if (warholFilter < 0 || warholFilter > basicWarhol.Length - 1)
                {
                    return null;
                }
                basicWarhol[warholFilter].IsPreview(false);
                basicWarhol[warholFilter].combine = chkCombineImages.Checked;
                basicWarhol[warholFilter].disposeImages = true;

                GetImages(warholFilter);

                if (prev == null)
                {
                    return basicWarhol[warholFilter].Apply(srcImg, images, bw);
                }
                else
                {
                    Bitmap bitmap;
                    bitmap = basicWarhol[warholFilter].Apply(prev, images, bw);
                    prev.Dispose();
                    prev = null;
                    return bitmap;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            return prev;
        }

        /// <summary>
        /// A render without automatic save or print.
        /// </summary>
        void Preview()
        {
            Convert(false);
        }

        void chkPreview_CheckedChanged(object sender, EventArgs e)
        {
            Preview();
        }

        /// <summary>
        /// A filter change makes every cached filtered copy stale, so DisposeDst runs on all
        /// history entries before the re-render.
        /// </summary>
        void effectControl1_FilterChanged(object sender, EventArgs e)
        {
            DisposeWebcamImages(true);
            if (effectControl1.Checked)
            {
                Preview();
            }
        }

        void effectControl2_FilterChanged(object sender, EventArgs e)
        {
            DisposeWebcamImages(true);
            if (effectControl2.Checked)
            {
                Preview();
            }
        }

        /// <summary>
        /// Turning a filter on or off also discards the cached filtered copies and always
        /// re-renders.
        /// </summary>
        void effectControl1_CheckedChanged(object sender, EventArgs e)
        {
            DisposeWebcamImages(true);
            Preview();
        }

        void effectControl2_CheckedChanged(object sender, EventArgs e)
        {
            DisposeWebcamImages(true);
            Preview();
        }

        void effectControl1_SetImage(object sender, EventArgs e)
        {
            effectControl_SetImage(effectControl1);
        }

        void effectControl2_SetImage(object sender, EventArgs e)
        {
            effectControl_SetImage(effectControl2);
        }

        /// <summary>
        /// The effect control renders its own preview only when there is a source image.
        /// </summary>
        void effectControl_SetImage(EffectControl effectControl)
        {
            if (srcImg != null)
            {
                effectControl.Preview();
            }
        }

        void btnAndyWarhol_Click(object sender, EventArgs e)
        {
            ChangeWarholProperties();
            picTakePicture.Focus();
        }

        /// <summary>
        /// Edits a clone of the selected pop-art filter in AndyWarholForm, so Cancel leaves the
        /// original untouched. On OK the clone replaces the original, which is disposed. If the
        /// dialog changed the combine flag, setting chkCombineImages raises its CheckedChanged,
        /// which previews; otherwise Preview is called directly, so exactly one render follows.
        /// </summary>
        void ChangeWarholProperties()
        {
            int warholFilter = cmbAndyWarhol.SelectedIndex;
            if (srcImg == null || warholFilter == -1)
            {
                return;
            }

            // The cursor is restored before ShowDialog and again at the end, so the dialog is not
            // shown with a wait cursor.
            Cursor cursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;

                PopArtLibrary.BasicWarhol tempFilter = (PopArtLibrary.BasicWarhol)basicWarhol[warholFilter].Clone();

                GetImages(warholFilter);

                if (andyWarholForm == null)
                {
                    // The form is created once and reused. It gets the static ShowHelp as its help
                    // callback.
                    andyWarholForm = new PopArtLibrary.AndyWarholForm(staticVariables, new HelpDelegate(FormMain.ShowHelp));
                }
                andyWarholForm.Init(images, bw, tempFilter, warholFilter);
                andyWarholForm.Image = (Bitmap)srcImg;
                Cursor = cursor;
                if (andyWarholForm.ShowDialog() == DialogResult.OK)
                {
                    basicWarhol[warholFilter].Dispose();
                    basicWarhol[warholFilter] = tempFilter;

                    if (chkCombineImages.Checked != tempFilter.combine)
                    {
                        chkCombineImages.Checked = tempFilter.combine;
                    }
                    else
                    {
                        Preview();
                    }
                }
                else
                {
                    tempFilter.Dispose();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            Cursor = cursor;
        }

        /// <summary>
        /// In pop-art mode a new selection re-renders. In effect mode it switches to pop art
        /// instead, and radioPopArt_CheckedChanged does the render.
        /// </summary>
        void cmbAndyWarhol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (!radioPopArt.Checked)
            {
                radioPopArt.Checked = true;
            }
            else
            {
                Preview();
            }
        }
        #endregion

        #region Image

        /// <summary>
        /// Automatic save path; the format and its options come from saveImagesForm.
        /// </summary>
        void Save(string documentName)
        {
            Save(documentName,
                    saveImagesForm.Outputformat.ToUpper(),
                    saveImagesForm.Quality,
                    saveImagesForm.TransparencyThreshold,
                    saveImagesForm.DitheringLevel);
        }

        void Save(string documentName, String format, int quality, int threshold, int dithering)
        {
            if (dstImg == null)
            {
                return;
            }
            try
            {
                // The License registration type saves dstImg as it is. Any other type saves a
                // clone with Watermarker.Draw applied and disposes the clone afterwards, so the
                // image on screen stays unmarked.
                if (staticVariables.regType == RegistrationType.License)
                {
                    MyImage.Save(staticVariables, this.dstImg, documentName, format, quality, threshold, dithering);
                }
                else
                {
                    Bitmap water = (Bitmap)dstImg.Clone();
                    Watermarker.Draw(water);
                    MyImage.Save(staticVariables, water, documentName, format, quality, threshold, dithering);
                    Utility.DisposeImage(ref water);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Prints dstImg through a new PrintDocument aimed at the printer picked in cmbPrinters,
        /// with printDocument_PrintPage doing the layout.
        /// </summary>
        void Print(string documentName)
        {
            if (dstImg == null)
            {
                return;
            }
            try
            {
                PrintDocument printDoc = new PrintDocument();
                printDoc.DocumentName = documentName;
                // Without a selection, the new PrintDocument keeps the system default printer.
                if (cmbPrinters.SelectedIndex >= 0)
                {
                    printDoc.PrinterSettings.PrinterName = cmbPrinters.Items[cmbPrinters.SelectedIndex].ToString();
                }
                printDoc.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
                printDoc.Print();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Lays out one page. Pixels divided by DPI give inches, and times 100 give hundredths of
        /// an inch, the unit of MarginBounds. An image too big for the margins is scaled down
        /// keeping its aspect. Example: 1920x1440 at 96 dpi is 2000 x 1500; in a 650 x 900 margin
        /// box the scale is min(0.325, 0.6) = 0.325, giving 650 x 487.
        /// </summary>
        void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.HasMorePages = false;
            try
            {
                Graphics graphics = e.Graphics;
                Rectangle rect = e.MarginBounds;
                float width = dstImg.Width / dstImg.HorizontalResolution * 100;
                float height = dstImg.Height / dstImg.VerticalResolution * 100;
                if (width > rect.Width || height > rect.Height)
                {
                    float scale = Math.Min(rect.Width / (float)(width), rect.Height / (float)(height));
                    width = scale * width;
                    height = scale * height;
                }
                // The image is drawn at the top-left corner of the margin box, not centred.
                Rectangle radioButtonRect = new Rectangle(rect.Left, rect.Top, (int)width, (int)height);
                graphics.InterpolationMode = InterpolationMode.Bicubic;
                graphics.DrawImage(dstImg, radioButtonRect, new Rectangle(0, 0, dstImg.Width, dstImg.Height), GraphicsUnit.Pixel);
                // For non-License registration types the watermark is drawn over the page using
                // the image's pixel size.
                if (staticVariables.regType != RegistrationType.License)
                {
                    Watermarker.Draw(graphics, dstImg.Width, dstImg.Height);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Replaces any open help window with a new one opened at its first entry.
        /// </summary>
        void ShowHelp()
        {
            try
            {
                this.Refresh();
                if (formHelp != null)
                {
                    formHelp.Dispose();
                    formHelp = null;
                }
                formHelp = new FormHelp(staticVariables, filterCollection);
                formHelp.SelectedIndexChanged(0, true);
                formHelp.Show();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Static so AndyWarholForm can call it through HelpDelegate. Any previous help window is
        /// disposed before the new one opens on the given effect.
        /// </summary>
        public static void ShowHelp(EffectType effectType)
        {
            try
            {
                if (formHelp != null)
                {
                    formHelp.Dispose();
                    formHelp = null;
                }
                formHelp = new FormHelp(staticVariables, filterCollection);
                formHelp.Effect = effectType;
                formHelp.Show();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(ex);
            }
        }
        #endregion

        #region Image & Setformat
        public void SetTitle()
        {
            Text = settings.NAME_VERSION;
        }

        /// <summary>
        /// Sum of WebcamImage.GetPixels over all occupied slots; FreeMemory compares it with
        /// MAX_PIXELS.
        /// </summary>
        int GetPixels()
        {
            int pix = 0;
            for (int i = 0; i < MAX_LEN; i++)
            {
                if (wcImages[i] != null)
                {
                    pix += wcImages[i].GetPixels();
                }
            }
            return pix;
        }

        /// <summary>
        /// Puts a new entry at slot 0. A camera or file bitmap is passed in newImg; a folder import
        /// passes only a path. When srcIndex is 0 or -1, every entry moves down one slot and the
        /// last one is disposed. Otherwise the entries before srcIndex are disposed and the rest
        /// move up so the current image lands in slot 1. Example: srcIndex 3 disposes slots 0 to 2,
        /// then copies slot 3 to 1, slot 4 to 2, and so on.
        /// </summary>
        void AddImage(Bitmap newImg, string path)
        {
            if (newImg == null && path.Length == 0)
            {
                return;
            }

            try
            {
                if (srcIndex <= 0)
                {
                    // The last slot is overwritten by the shift, so its entry is disposed first.
                    DisposeWebcamImage(MAX_LEN - 1);
                    for (int i = MAX_LEN - 1; i >= 1; i--)
                    {
                        wcImages[i] = wcImages[i - 1];
                    }
                }
                else
                {
                    for (int i = 0; i < srcIndex; i++)
                    {
                        DisposeWebcamImage(i);
                    }
                    for (int i = 1; i < MAX_LEN; i++)
                    {
                        if (i + srcIndex - 1 < MAX_LEN)
                        {
                            wcImages[i] = wcImages[i + srcIndex - 1];
                        }
                    }
                }
                // newImg is null for a path-only entry from a folder import.
                wcImages[0] = new WebcamImage(newImg, path);

                // Only a real bitmap becomes current here. Folder imports call SetIndex once after
                // the whole batch.
                if (newImg != null)
                {
                    SetIndex(0);
                }

                FreeMemory();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// While the total is above MAX_PIXELS, it finds the highest slot after 0 whose source is
        /// still loaded, releases that entry's source and filtered bitmaps while keeping the entry,
        /// and also drops its thumbnail beyond slot 50. Slot 0 is never released here.
        /// </summary>
        void FreeMemory()
        {
            try
            {
                int pix = GetPixels();
                while (pix > MAX_PIXELS)
                {
                    int k = 0;
                    for (int i = 1; i < MAX_LEN; i++)
                    {
                        if (wcImages[i] != null)
                        {
                            if (!wcImages[i].SrcNull)
                            {
                                k = i;
                            }
                        }
                    }
                    // k stays 0 when only slot 0 still has a source; the loop then stops even if
                    // the total is still above budget.
                    if (k == 0 || wcImages[k] == null)
                    {
                        break;
                    }
                    DisposeWebcamImage(k, false);

                    if (k > 50)
                    {
                        wcImages[k].DisposeThumb();
                    }

                    pix = GetPixels();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Makes newIndex the current image. The bitmaps of all newer images before it are
        /// released, but their slots are kept. Both effect controls are pointed at the new source,
        /// the thumbnail strip is refreshed, entries flagged for removal are dropped and memory is
        /// trimmed.
        /// </summary>
        void SetIndex(int newIndex)
        {
            srcIndex = newIndex;

            try
            {
                for (int i = 0; i < srcIndex; i++)
                {
                    DisposeWebcamImage(i, false);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            try
            {
                effectControl1.Image = srcImg;
                effectControl2.Image = srcImg;

                imagesControl.Update(srcIndex, videoWidth, videoHeight);

                RemoveBadWebcamImages();
                FreeMemory();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Builds the output path from the folder, saveImagesForm.Sequence, the counter and the
        /// extension. Example: folder D:\out, sequence img, index 7, format jpg give
        /// D:\out\img7.jpg.
        /// </summary>
        string GetOutPath()
        {
            string ext = saveImagesForm.Outputformat;
            string documentName = txtOutputFolder.Text;
            // Adds the separator when the folder text does not end with one.
            if (!documentName.EndsWith("\\"))
            {
                documentName += "\\";
            }
            string path = documentName + saveImagesForm.Sequence + index.ToString() + "." + ext;
            return path;
        }

        /// <summary>
        /// With automatic saving on, or before any manual save, it builds a new path and advances
        /// index until no file with that name exists. Otherwise it returns the path chosen in the
        /// last Save dialog.
        /// </summary>
        string GetDocumentName()
        {
            if (fileName == "" || chkSavePhotos.Checked)
            {
                string documentName = GetOutPath();
                try
                {
                    // Names are tried upward: if img7.jpg and img8.jpg exist, index ends at 9.
                    while (File.Exists(documentName))
                    {
                        index++;
                        documentName = GetOutPath();
                    }
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
                return documentName;
            }
            return this.fileName;
        }
        #endregion

        #region Register
        /// <summary>
        /// Shows the sign-up dialog modally, applies a language picked in it and repaints the
        /// preview when the registration type is no longer Trial.
        /// </summary>
        void Register()
        {
            try
            {
                FormSignUp formSignUp = new FormSignUp(staticVariables);
                formSignUp.ShowDialog();
                if (formSignUp.language != staticVariables.language)
                {
                    Language(formSignUp.language, false);

                }
                if (staticVariables.regType != RegistrationType.Trial)
                {
                    previewControl.Refresh();
                }
                formSignUp.Dispose();
                formSignUp = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }

        void chkCombineImages_CheckedChanged(object sender, EventArgs e)
        {
            Preview();
        }
        #endregion

        #region SaveImagesForm
        /// <summary>
        /// Reloads the options dialog from its stored values and copies the folder back only on OK.
        /// </summary>
        void btnSaveImages_Click(object sender, EventArgs e)
        {
            saveImagesForm.Init();
            saveImagesForm.OutputFolder = txtOutputFolder.Text;
            if (saveImagesForm.ShowDialog() == DialogResult.OK)
            {
                txtOutputFolder.Text = saveImagesForm.OutputFolder;
            }
        }
        #endregion

        #region Video
        void videoPanel_Resize(object sender, EventArgs e)
        {
            ResizeVideoWindow();
        }

        /// <summary>
        /// Lets BufferCB, which runs on a streaming thread, hand OnCaptureDone to the UI thread
        /// through BeginInvoke.
        /// </summary>
        delegate void CaptureDone();

        /// <summary>
        /// Runs on the UI thread after BufferCB filled savedArray. It rejects frame sizes it cannot
        /// wrap, turns the buffer into a Bitmap, copies it into the history and renders it with
        /// automatic output. It finishes by re-enabling the shutter and, in continuous timer mode,
        /// starting the next shot after one second.
        /// </summary>
        void OnCaptureDone()
        {
            try
            {
                // Without a grabber the placeholder picture is shown and processing ends here.
                if (sampGrabber == null)
                {
                    SetSampleImage(false);
                    return;
                }

                // Detaching the callback first stops BufferCB from running again while this frame
                // is processed.
                sampGrabber.SetCallback(null, 0);
                int w = videoInfoHeader.BmiHeader.Width, h = videoInfoHeader.BmiHeader.Height;
                // The width must be a multiple of 4 because the stride is taken as w*3 with no row
                // padding; RGB24 rows padded to 4 bytes then equal exactly w*3. Example: w=640
                // gives stride 1920. Sizes outside 32 to 4096 in either direction are also
                // refused.
                if (((w & 0x03) != 0) || w < 32 || (w > 4096) || (h < 32) || (h > 4096))
                {
                    canTakePicture = true;
                    return;
                }

                int stride = w * 3;

                // Pinning keeps the garbage collector from moving savedArray while the Bitmap
                // reads it through a raw address.
                GCHandle handle = GCHandle.Alloc(savedArray, GCHandleType.Pinned);
                int scan0 = (int)handle.AddrOfPinnedObject();
                // A positive-height RGB24 frame stores its bottom row first. scan0 therefore
                // points at the last row in the buffer, and a negative stride makes the Bitmap
                // read rows upward. Example: w=640, h=480 gives an offset of 479 * 1920 = 919680
                // bytes.
                scan0 += (h - 1) * stride;
                Bitmap b = new Bitmap(w, h, -stride, PixelFormat.Format24bppRgb, (IntPtr)scan0);

                // Shows the preview again after the flash hid it.
                if (!previewControl.Visible)
                {
                    previewControl.Visible = true;
                    previewControl.Refresh();
                }
                // The clone copies the pixels out of savedArray, so the pin can be released and
                // the buffer dropped right after.
                Bitmap temp = MyImage.Clone(b);
                Utility.DisposeImage(ref b);
                handle.Free();
                savedArray = null;

                // An empty path marks a captured frame that has no file behind it.
                AddImage(temp, "");

                Convert(true);
            }
            catch (Exception ex)
            {
                // The error box shows the prompt text for this case followed by the exception
                // message.
                MyMsgBox.ErrorBox(this, LP.Text(staticVariables.language, LanguageItem.li_PleaseSmile) + ": " + ex.Message, staticVariables);
            }

            if (!previewControl.Visible)
            {
                previewControl.Visible = true;
                previewControl.Refresh();
            }

            CanTakePicture(true);
            // The one-second Sleep blocks the UI thread between continuous shots.
            if (chkTimer.Checked && chkContinuously.Checked)
            {
                Thread.Sleep(1000);
                TakePicture();
            }
        }

        /// <summary>
        /// Sets the shutter gate and switches the button image to green (ready) or red (busy). The
        /// images are cached after the first load, and any exception here is ignored.
        /// </summary>
        void CanTakePicture(bool yes)
        {
            try
            {
                canTakePicture = yes;
                if (canTakePicture)
                {
                    if (greenImg == null)
                    {
                        greenImg = (Bitmap)resources.GetObject("button_green");
                    }
                    if (greenImg != null)
                    {
                        picTakePicture.Image = greenImg;
                    }
                }
                else
                {
                    if (redImg == null)
                    {
                        redImg = (Bitmap)resources.GetObject("button_red");
                    }
                    if (redImg != null)
                    {
                        picTakePicture.Image = redImg;
                    }
                }
                this.picTakePicture.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the graph step by step: bind the device filter, create the graph objects, connect
        /// the pins, attach the video window, then run. Each step reports its own error, and a
        /// false result stops the chain, leaving what was already created for CloseInterfaces to
        /// release.
        /// </summary>
        bool StartupVideo(System.Runtime.InteropServices.ComTypes.IMoniker mon, bool startUp)
        {
            try
            {
                if (!CreateCaptureDevice(mon))
                {
                    return false;
                }

                if (!GetInterfaces())
                {
                    return false;
                }

                if (!SetupGraph(startUp))
                {
                    return false;
                }

                if (!SetupVideoWindow()) return false;

                // Run starts streaming; a negative HRESULT becomes an exception that is caught
                // below.
                int hr = this.mediaCtrl.Run();
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                CanTakePicture(true);
                return true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
                return false;
            }
        }

        /// <summary>
        /// Places the renderer's window inside videoPanel as a child, sizes it and shows it (-1 is
        /// the true value for this interface). Graph events are routed to this form as
        /// WM_GRAPHNOTIFY.
        /// </summary>
        bool SetupVideoWindow()
        {
            try
            {
                int hr = this.videoWin.put_Owner(videoPanel.Handle);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                hr = this.videoWin.put_WindowStyle(WS_CHILD | WS_CLIPCHILDREN);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                ResizeVideoWindow();

                hr = this.videoWin.put_Visible(-1);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                // From here on, WndProc receives graph events and hands them to OnGraphNotify.
                hr = this.mediaEvt.SetNotifyWindow(this.Handle, WM_GRAPHNOTIFY, IntPtr.Zero);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                return true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
                return false;
            }
        }

        /// <summary>
        /// Adds the device filter, shows the pin properties dialog only when not starting up, and
        /// limits the grabber to RGB24 video. It renders the preview pin to a default renderer and
        /// the capture pin through the grabber, then reads the negotiated VIDEOINFOHEADER. The
        /// grabber starts with no callback, so frames flow but nothing is copied until
        /// TakeThePicture registers one.
        /// </summary>
        bool SetupGraph(bool startUp)
        {
            try
            {
                int hr = this.capGraph.SetFiltergraph(this.graphBuilder);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                hr = this.graphBuilder.AddFilter(this.capFilter, "Ds.NET Video Capture Device");
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                if (!startUp)
                {
                    // The dialog opens before any pin is connected by RenderStream.
                    DsUtils.ShowCapPinDialog(this.capGraph, capFilter, this.Handle);
                    this.Refresh();
                }

                AMMediaType media = new AMMediaType();
                media.majorType = MediaType.Video;
                media.subType = MediaSubType.RGB24;
                media.formatType = FormatType.VideoInfo;
                // The media type is set before connecting so the grabber accepts only RGB24 video.
                // OnCaptureDone relies on three bytes per pixel.
                hr = this.sampGrabber.SetMediaType(media);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                hr = this.graphBuilder.AddFilter(this.baseGrabFlt, "Ds.NET Grabber");
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                // With no sink given, the builder connects the preview pin to a default video
                // renderer, which is the window SetupVideoWindow attaches.
                Guid cat = PinCategory.Preview;
                Guid med = MediaType.Video;
                hr = this.capGraph.RenderStream(
                    ref cat,
                    ref med,
                    this.capFilter,
                    null,
                    null);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                // The capture pin's stream is routed through the sample grabber, where BufferCB
                // sees each frame once a callback is set.
                cat = PinCategory.Capture;
                med = MediaType.Video;
                hr = this.capGraph.RenderStream(
                    ref cat,
                    ref med,
                    this.capFilter,
                    null,
                    this.baseGrabFlt);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                media = new AMMediaType();
                // The connected type gives the format actually negotiated, which fills in what the
                // partial type requested above left open.
                hr = this.sampGrabber.GetConnectedMediaType(media);
                if (hr < 0) Marshal.ThrowExceptionForHR(hr);

                // Only VideoInfo formats with a format block are handled; anything else aborts
                // setup with an exception.
                if ((media.formatType != FormatType.VideoInfo) || (media.formatPtr == IntPtr.Zero))
                {
                    throw new NotSupportedException(LP.Text(staticVariables.language, LanguageItem.li_VideoFormatNotSupported));
                }

                videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
                // The format block is allocated with CoTaskMem by GetConnectedMediaType. It is
                // freed here once copied into videoInfoHeader.
                Marshal.FreeCoTaskMem(media.formatPtr); media.formatPtr = IntPtr.Zero;

                // Each call runs only after the previous one returned 0, and a negative result is
                // turned into an exception.
                hr = this.sampGrabber.SetBufferSamples(false);
                if (hr == 0)
                {
                    hr = this.sampGrabber.SetOneShot(false);
                }
                if (hr == 0)
                {
                    hr = this.sampGrabber.SetCallback(null, 0);
                }
                if (hr < 0)
                {
                    Marshal.ThrowExceptionForHR(hr);
                }

                // Updates the title and the video panel to the negotiated frame size.
                SetImageSizeText();
                return true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
                return false;
            }
        }

        /// <summary>
        /// Creates the filter graph, the capture graph builder and the sample grabber COM objects.
        /// The control, window and event interfaces are casts of the same graph object. comObj
        /// holds each object only until it is stored in a field, so the finally block releases only
        /// an object created but not yet stored when an exception hits.
        /// </summary>
        bool GetInterfaces()
        {
            Type tCapture = null;
            object comObj = null;
            try
            {
                tCapture = Type.GetTypeFromCLSID(Clsid.FilterGraph);
                if (tCapture == null)
                {
                    throw new Exception(LP.Text(staticVariables.language, LanguageItem.li_CanNotCreateFilterGraph));
                }

                comObj = Activator.CreateInstance(tCapture);
                this.graphBuilder = (IGraphBuilder)comObj;
                comObj = null;

                {
                    Guid clsid = Clsid.CaptureGraphBuilder2;
                    Guid riid = typeof(ICaptureGraphBuilder2).GUID;
                    comObj = DsBugWO.CreateDsInstance(ref clsid, ref riid);
                    this.capGraph = (ICaptureGraphBuilder2)comObj;
                    comObj = null;
                }

                tCapture = Type.GetTypeFromCLSID(Clsid.SampleGrabber);
                if (tCapture == null)
                {
                    throw new Exception(LP.Text(staticVariables.language, LanguageItem.li_CanNotCreateGrabber));
                }
                comObj = Activator.CreateInstance(tCapture);
                this.sampGrabber = (ISampleGrabber)comObj;
                comObj = null;

                // All three are casts of the one graph object, so no further COM objects are
                // created.
                this.mediaCtrl = (IMediaControl)this.graphBuilder;
                this.videoWin = (IVideoWindow)this.graphBuilder;
                this.mediaEvt = (IMediaEventEx)this.graphBuilder;
                this.baseGrabFlt = (IBaseFilter)this.sampGrabber;

                return true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
                return false;
            }
            finally
            {
                if (comObj != null)
                {
                    Marshal.ReleaseComObject(comObj);
                    comObj = null;
                }
            }
        }

        /// <summary>
        /// Binds the device moniker to its IBaseFilter and releases the object if storing it fails.
        /// </summary>
        bool CreateCaptureDevice(System.Runtime.InteropServices.ComTypes.IMoniker mon)
        {
            object capObj = null;
            try
            {
                Guid gbf = typeof(IBaseFilter).GUID;
                mon.BindToObject(null, null, ref gbf, out capObj);
                this.capFilter = (IBaseFilter)capObj;
                capObj = null;

                return true;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
                return false;
            }
            finally
            {
                if (capObj != null)
                {
                    Marshal.ReleaseComObject(capObj);
                    capObj = null;
                }
            }
        }

        /// <summary>
        /// Stops the graph and detaches event delivery and the video window before releasing the
        /// COM objects, each underlying object once. It also disposes the enumerated devices, so
        /// InitWebCam enumerates again next time. It runs before reopening a device and when the
        /// form closes.
        /// </summary>
        void CloseInterfaces()
        {
            try
            {
                if (this.mediaCtrl != null)
                {
                    // Stopping first means no frames, callbacks or window updates continue during
                    // teardown.
                    this.mediaCtrl.Stop();
                    this.mediaCtrl = null;
                }

                if (this.mediaEvt != null)
                {
                    this.mediaEvt.SetNotifyWindow(IntPtr.Zero, WM_GRAPHNOTIFY, IntPtr.Zero);
                    this.mediaEvt = null;
                }

                if (this.videoWin != null)
                {
                    this.videoWin.put_Visible(0);
                    this.videoWin.put_Owner(IntPtr.Zero);
                    this.videoWin = null;
                }
                // baseGrabFlt is the same object as sampGrabber, so it is released only through
                // sampGrabber.
                this.baseGrabFlt = null;
                if (this.sampGrabber != null)
                {
                    Marshal.ReleaseComObject(this.sampGrabber); this.sampGrabber = null;
                }

                if (this.capGraph != null)
                {
                    Marshal.ReleaseComObject(this.capGraph); this.capGraph = null;
                }

                if (this.graphBuilder != null)
                {
                    Marshal.ReleaseComObject(this.graphBuilder); this.graphBuilder = null;
                }

                if (this.capFilter != null)
                {
                    Marshal.ReleaseComObject(this.capFilter); this.capFilter = null;
                }

                if (capDevices != null)
                {
                    foreach (DsDevice devs in capDevices)
                    {
                        devs.Dispose();
                    }
                    capDevices = null;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Stretches the renderer window over videoPanel's client area. It runs when the panel is
        /// resized and when the window is first attached.
        /// </summary>
        void ResizeVideoWindow()
        {
            if (this.videoWin != null)
            {
                Rectangle r = this.videoPanel.ClientRectangle;
                this.videoWin.SetWindowPosition(0, 0, r.Right, r.Bottom);
            }
        }

        /// <summary>
        /// Graph notifications are consumed here and not passed on to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_GRAPHNOTIFY)
            {
                if (this.mediaEvt != null)
                {
                    OnGraphNotify();
                }
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Drains the event queue with a zero timeout and frees each event's parameters; the events
        /// themselves are not acted on. The loop ends when GetEvent fails because the queue is
        /// empty, or when FreeEventParams returns a non-zero code.
        /// </summary>
        private void OnGraphNotify()
        {
            DsEvCode code;
            int p1, p2;
            int hr = 0;
            do
            {
                hr = this.mediaEvt.GetEvent(out code, out p1, out p2, 0);
                if (hr < 0) return;

                hr = this.mediaEvt.FreeEventParams(code, p1, p2);
            }
            while (hr == 0);
        }
        #endregion

        #region ISampleGrabberCB Members

        /// <summary>
        /// SetCallback is called with 1, which selects BufferCB, so this method only satisfies the
        /// interface.
        /// </summary>
        int ISampleGrabberCB.SampleCB(double SampleTime, IMediaSample pSample)
        {
            return 0;
        }

        /// <summary>
        /// Runs on a DirectShow streaming thread, not the UI thread. It copies the first frame
        /// after TakeThePicture clears captured, sets captured so later frames are skipped, and
        /// posts OnCaptureDone to the UI thread. Buffers of 1000 bytes or less, or larger than
        /// savedArray, are not copied, but the completion is still posted.
        /// </summary>
        int ISampleGrabberCB.BufferCB(double SampleTime, System.IntPtr pBuffer, int BufferLen)
        {
            try
            {
                // Frames are also skipped when no buffer has been allocated.
                if (captured || savedArray == null)
                {
                    return 0;
                }
                captured = true;

                this.bufferedSize = BufferLen;
                if (pBuffer != IntPtr.Zero && BufferLen > 1000 && BufferLen <= savedArray.Length)
                {
                    Marshal.Copy(pBuffer, savedArray, 0, BufferLen);
                }

                // BeginInvoke queues the work on the UI thread and returns at once, so the
                // streaming thread does not wait for the conversion.
                this.BeginInvoke(new CaptureDone(OnCaptureDone));
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            return 0;
        }
        #endregion

        #region Events
        /// <summary>
        /// Trial users get the sign-up dialog as soon as the window is first shown; the
        /// registration name is cleared first.
        /// </summary>
        void FormMain_Shown(object sender, EventArgs e)
        {
            if (staticVariables.regType == RegistrationType.Trial)
            {
                staticVariables.regName = "";
                Register();
            }
        }

        /// <summary>
        /// The graph is stopped and released first, then settings are written, then the whole
        /// history is disposed.
        /// </summary>
        void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                CloseInterfaces();
                SaveSettings();
                DisposeWebcamImages(false);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        void control_KeyDown(object sender, KeyEventArgs e)
        {
            HandleKey(e);
        }

        void control_TakePicture(object sender, EventArgs e)
        {
            TakePicture();
        }

        /// <summary>
        /// Space takes a picture from any control whose KeyDown is routed here; F5 re-renders
        /// without automatic output.
        /// </summary>
        void HandleKey(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                TakePicture();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.F5)
            {
                Convert(false);
            }
        }

        /// <summary>
        /// An opened file enters the history like a shot and, through Convert(true), gets the same
        /// automatic save and print.
        /// </summary>
        void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Filter = MyFilter.OpenDialogFilter(false, false, false, false);
                if (openFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                if (openFileDialog.FileName.Trim() == "")
                {
                    return;
                }

                // A null result ends the handler without adding anything.
                Bitmap newImg = MyImage.FromFile(openFileDialog.FileName);
                if (newImg != null)
                {
                    Refresh();
                    AddImage(newImg, openFileDialog.FileName);
                    Convert(true);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Proposes the next document name, derives the format from its extension and, for JPG or
        /// GIF, asks for quality options before saving under the same watermark rules as Save. The
        /// chosen path becomes fileName, which GetDocumentName returns later while automatic saving
        /// is off.
        /// </summary>
        void btnSave_Click(object sender, EventArgs e)
        {
            if (dstImg == null)
            {
                return;
            }

            string fileName = GetDocumentName();
            try
            {
                Cursor = Cursors.WaitCursor;

                // The format is the upper-cased text after the last dot; with no dot, or a dot at
                // position 0, BMP is assumed. For D:\out\img7.jpg it is JPG.
                int startIndex = fileName.LastIndexOf(".");
                String format = (startIndex > 0 ? fileName.Substring(startIndex + 1).ToUpper() : "BMP");

                saveFileDialog.FileName = fileName;
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = MyFilter.SaveDialogFilterSimple();
                saveFileDialog.FilterIndex = MyFilter.SaveDialogFilterIndexSimple(format);
                Cursor = Cursors.Default;

                if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                if (saveFileDialog.FileName == "")
                {
                    return;
                }
                Refresh();

                // The user's path replaces the proposal, and the format is derived again from its
                // extension.
                fileName = saveFileDialog.FileName;
                startIndex = fileName.LastIndexOf(".");
                format = (startIndex > 0 ? fileName.Substring(startIndex + 1).ToUpper() : "BMP");

                format.ToUpper();
                // JPG and GIF first open a quality dialog; Cancel there stops the save.
                if (format == "JPG")
                {
                    Refresh();
                    if (!MyImage.JPGQuality(this, ref jpgForm, staticVariables, dstImg, ref quality))
                    {
                        return;
                    }
                }
                else if (format == "GIF")
                {
                    Refresh();
                    if (!MyImage.GIFQuality(this, ref gifForm, staticVariables, dstImg, ref threshold, ref dithering))
                    {
                        return;
                    }
                }
                Refresh();
                Cursor = Cursors.WaitCursor;
                Save(fileName, format, quality, threshold, dithering);
                this.fileName = fileName;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxSave(this, ex, fileName, staticVariables);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Prints under the next document name, or under the last manual save path while automatic
        /// saving is off.
        /// </summary>
        void btnPrint_Click(object sender, EventArgs e)
        {
            Print(GetDocumentName());
        }

        /// <summary>
        /// Previews through the printDocument created in InitializeComponent, with the page
        /// settings made in Page Setup; its PrintPage handler is the same layout method Print uses.
        /// </summary>
        void btnPrintPreview_Click(object sender, EventArgs e)
        {
            if (dstImg == null)
            {
                return;
            }

            try
            {
                printPreviewDialog.Icon = FotoviewLibrary.Settings.ICON_PRINT_PREVIEW;
                printPreviewDialog.Document = this.printDocument;
                printPreviewDialog.SetBounds(0, 0, 800, 600);
                printPreviewDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, LanguageItem.li_NoPrinterInstalled, staticVariables);
            }
        }

        void btnPageSetup_Click(object sender, EventArgs e)
        {
            try
            {
                pageSetupDialog.Document = this.printDocument;
                pageSetupDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, LanguageItem.li_NoPrinterInstalled, staticVariables);
            }
        }

        void menuEnglish_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.English, true);
        }

        void menuFrench_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.French, true);
        }

        void menuGerman_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.German, true);
        }

        void menuSpanish_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.Spanish, true);
        }

        void menuItalian_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.Italian, true);
        }

        void menuPortuguese_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.Portuguese, true);
        }

        void menuDutch_Click(object sender, EventArgs e)
        {
            Language((int)global::Language.Dutch, true);
        }

        void btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(EffectType.et_Booth);
        }

        void btnOrder_Click(object sender, EventArgs e)
        {
            Utility.Order();
        }

        void btnEnterKey_Click(object sender, EventArgs e)
        {
            Register();
        }

        /// <summary>
        /// Reuses the formAbout field for a modal dialog and sets it back to null, so
        /// CloseAboutForm finds nothing afterwards.
        /// </summary>
        void btnAbout_Click(object sender, EventArgs e)
        {
            try
            {
                formAbout = new FormAbout(staticVariables);
                formAbout.Loading = "";
                formAbout.ShowDialog();
                formAbout.Dispose();
                formAbout = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
            }
        }

        void picTakePicture_MouseDown(object sender, MouseEventArgs e)
        {
            TakePicture();
        }

        void txtOutputFolder_Click(object sender, EventArgs e)
        {
            SetOutputFolder();
        }
        #endregion

        #region Settings
        /// <summary>
        /// Restores saved values while updating is still true, so combo and radio changes do not
        /// render. Defaults apply when a key is missing.
        /// </summary>
        void LoadSettings()
        {
            try
            {
                txtOutputFolder.Text = settings.GetString("Outputfolder", @"C:\");
                inputFolder = settings.GetString("Inputfolder", @"C:\");

                btnSound.Checked = settings.GetBoolean("Sound", true);
                btnFlash.Checked = settings.GetBoolean("Flash", false);

                // Stored values are combo indices, so the defaults 3, 4 and 3 mean width 4, height
                // 5 and spacing 3%.
                cmbWidth.SelectedIndex = settings.GetInt32("CollageWidth", 3);
                cmbHeight.SelectedIndex = settings.GetInt32("CollageHeight", 4);
                cmbSpacing.SelectedIndex = settings.GetInt32("CollageSpacing", 3);
                colorAndPicker.Color = settings.GetColor("CollageColor", Color.White);

                // The mode radio buttons and their panels are set together, because the
                // CheckedChanged handlers that would call HideControls return early during
                // updating.
                bool popAart = settings.GetBoolean("PopArt", true);
                radioPopArt.Checked = panelPopArt.Visible = popAart;
                radioEffect.Checked = panelEffect.Visible = !popAart;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }

        /// <summary>
        /// Writes the current control values back; collage dimensions are stored as combo indices.
        /// </summary>
        void SaveSettings()
        {
            try
            {
                settings.SetString("Outputfolder", txtOutputFolder.Text);
                settings.SetString("Inputfolder", inputFolder);

                settings.SetBoolean("Sound", btnSound.Checked);
                settings.SetBoolean("Flash", btnFlash.Checked);

                settings.SetBoolean("PopArt", radioPopArt.Checked);
                settings.SetBoolean("Collage", chkCollage.Checked);
                settings.SetInt32("CollageWidth", cmbWidth.SelectedIndex);
                settings.SetInt32("CollageHeight", cmbHeight.SelectedIndex);
                settings.SetInt32("CollageSpacing", cmbSpacing.SelectedIndex);
                settings.SetColor("CollageColor", colorAndPicker.Color);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
            }
        }

        /// <summary>
        /// SoundPlayer.Play returns while the sound is still playing. sec is passed to
        /// Thread.Sleep, so it counts milliseconds; TakeThePicture passes 200, holding the shot for
        /// 0.2 s after the click starts. Errors are ignored.
        /// </summary>
        void PlaySound(SoundPlayer soundPlayer, int sec)
        {
            try
            {
                if (btnSound.Checked)
                {
                    soundPlayer.Play();
                    if (sec > 0)
                    {
                        Thread.Sleep(sec);
                    }
                }
            }
            catch { }
        }
        #endregion

        #region TakePicture
        /// <summary>
        /// A countdown driven by wall-clock time since startTime. When a full second has passed
        /// since the last update, seconds jumps to the elapsed whole seconds, the label shows what
        /// remains and a sound plays. Example with totsec 3: at 1 s the label shows 2 with a beep,
        /// at 2 s it shows 1 with the ding-dong, and at 3 s it shows 0 with a beep and the shot is
        /// taken.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stops the timer when a shot is busy but no countdown is running.
                if (!canTakePicture && !isCounting)
                {
                    lblTimer.Visible = timer1.Enabled = isCounting = false;
                    return;
                }
                DateTime end = DateTime.Now;
                long endTick = end.Ticks - startTime.Ticks;
                TimeSpan timeSpan = new TimeSpan(endTick);
                // seconds + 1 is the next boundary, so the block runs once per elapsed second.
                if (timeSpan.TotalMilliseconds >= (seconds + 1) * 1000)
                {
                    seconds = (int)(timeSpan.TotalMilliseconds / 1000);

                    if (btnSound.Checked)
                    {
                        // No tick sounds play for a 1-second countdown; TakePicture has already
                        // played the ding-dong.
                        if (totsec != 1)
                        {
                            if (totsec - seconds == 1)
                            {
                                PlaySound(dindong, 0);
                            }
                            else
                            {
                                PlaySound(beep, 0);
                            }
                        }
                    }
                    lblTimer.Text = (totsec - seconds).ToString();
                    lblTimer.Refresh();
                }
                // A cancel request also switches off continuous mode and frees the shutter instead
                // of taking the picture.
                if (seconds >= totsec || cancelPicture)
                {
                    if (cancelPicture)
                    {
                        cancelPicture = false;
                        lblTimer.Visible = this.timer1.Enabled = isCounting = false;
                        chkContinuously.Checked = false;
                        CanTakePicture(true);
                    }
                    else
                    {
                        TakeThePicture();
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Shows the placeholder picture in videoPanel. With addImage it also adds a copy to the
        /// history and renders it as if it were a shot, which is how shots work without a capture
        /// graph.
        /// </summary>
        void SetSampleImage(bool addImage)
        {
            try
            {
                // Loaded once from the embedded resource and kept in webcamImg.
                if (webcamImg == null)
                {
                    webcamImg = MyImage.FromResource(Assembly.GetExecutingAssembly(), "PopArtBooth.Resources.Images.webcam.png");
                }
                if (webcamImg != null)
                {
                    videoPanel.Image = webcamImg;
                    if (addImage)
                    {
                        Bitmap last = (Bitmap)webcamImg.Clone();
                        AddImage(last, "");
                        Convert(true);
                        CanTakePicture(true);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts a shot unless one is busy or a countdown runs. With the timer it enables timer1,
        /// turns the button red and plays the first sound, which is the ding-dong for a 1-second
        /// countdown; timer1_Tick later calls TakeThePicture. Without the timer it fires at once.
        /// </summary>
        void TakePicture()
        {
            if (!canTakePicture || isCounting)
            {
                return;
            }
            if (chkTimer.Checked)
            {
                seconds = 0;
                // Index 2 of cmbTimer gives totsec 3.
                totsec = this.cmbTimer.SelectedIndex + 1;

                lblTimer.Visible = this.timer1.Enabled = isCounting = true;

                startTime = DateTime.Now;
                lblTimer.Text = (totsec - seconds).ToString();
                lblTimer.Refresh();
                isCounting = true;

                CanTakePicture(false);

                if (btnSound.Checked)
                {
                    if (totsec == 1)
                    {
                        PlaySound(dindong, 0);
                    }
                    else
                    {
                        PlaySound(beep, 0);
                    }
                }
            }
            else
            {
                TakeThePicture();
            }
        }

        /// <summary>
        /// Stops any countdown, blocks new shots and plays the shutter sound. It then either adds
        /// the placeholder when there is no grabber, or arms the grabber callback so BufferCB
        /// copies the next frame. With flash on, previewControl is hidden and the split panel,
        /// which has a white background, is repainted, followed by a 200 ms wait before arming.
        /// </summary>
        void TakeThePicture()
        {
            lblTimer.Visible = timer1.Enabled = isCounting = false;

            int size;

            try
            {
                CanTakePicture(false);
                PlaySound(camera, 200);

                // With no capture graph the placeholder becomes the shot, and continuous mode
                // chains the next one after a second.
                if (sampGrabber == null)
                {
                    SetSampleImage(true);
                    if (chkTimer.Checked && chkContinuously.Checked)
                    {
                        Thread.Sleep(1000);
                        TakePicture();
                    }
                    return;
                }
                if (btnFlash.Checked)
                {
                    previewControl.Visible = false;
                    splitContainer.Panel1.Refresh();
                    Thread.Sleep(200);
                }
                // The buffer is sized from the negotiated ImageSize, or from the RGB24 frame size
                // when that is 0, plus 64000 bytes of slack.
                // OnCaptureDone sets it back to null, so it is allocated again for every shot.
                // Sizes outside 1000..16000000 bytes end the attempt here.
                if (savedArray == null)
                {
                    size = videoInfoHeader.BmiHeader.ImageSize;
                    if (size == 0)
                        size = videoInfoHeader.BmiHeader.Width * videoInfoHeader.BmiHeader.Height * 3;
                    if ((size < 1000) || (size > 16000000))
                    {
                        previewControl.Visible = true;
                        CanTakePicture(true);
                        return;
                    }
                    savedArray = new byte[size + 64000];
                }

                // captured is cleared before the callback is registered, so the first frame
                // delivered afterwards is copied.
                captured = false;
                sampGrabber.SetCallback(this, 1);
            }
            catch(Exception ex)
            {
                if (btnFlash.Checked)
                {
                    previewControl.Visible = true;
                }
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        #endregion

        #region PopArt & Effect & Collage
        /// <summary>
        /// In advanced collage mode the new column count is pushed into the collage form's
        /// trackCountX and the collage is rebuilt. In simple collage mode it only re-renders, and
        /// outside collage mode nothing happens.
        /// </summary>
        void cmbWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (chkCollage.Checked)
            {
                if (chkAdvanced.Checked)
                {
                    if (photoCollageForm != null)
                    {
                        // Keeps the collage form's count equal to the combo value (index + 1)
                        // before the rebuild.
                        photoCollageForm.trackCountX.Value = cmbWidth.SelectedIndex + 1;
                    }
                    Reload();
                }
                else
                {
                    Preview();
                }
            }
        }

        void cmbHeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (chkCollage.Checked)
            {
                if (chkAdvanced.Checked)
                {
                    if (photoCollageForm != null)
                    {
                        photoCollageForm.trackCountY.Value = cmbHeight.SelectedIndex + 1;
                    }
                    Reload();
                }
                else
                {
                    Preview();
                }
            }
        }

        /// <summary>
        /// Spacing affects only the simple grid, so advanced mode ignores it.
        /// </summary>
        void cmbSpacing_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (chkCollage.Checked && !chkAdvanced.Checked)
            {
                Preview();
            }
        }

        void chkCollage_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            Preview();
        }

        void radioPopArt_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (this.radioPopArt.Checked)
            {
                HideControls();
                Preview();
            }
        }

        void radioEffect_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (radioEffect.Checked)
            {
                HideControls();
                Preview();
            }
        }

        void colorAndPicker_ColorChanged(object sender, EventArgs e)
        {
            // Re-renders only in effect mode with collage on, where this colour fills the canvas.
            if (this.radioEffect.Checked & chkCollage.Checked)
            {
                Preview();
            }
        }

        #endregion

        #region Toolbar

        /// <summary>
        /// Tears down the graph and rebuilds it with startUp false, which shows the pin properties
        /// dialog. devIndex is kept, so the same device is reopened without asking.
        /// </summary>
        void btnProperties_Click(object sender, EventArgs e)
        {
            CloseInterfaces();
            InitWebCam(false);
        }

        void btnActualSize_Click(object sender, EventArgs e)
        {
            previewControl.ActualSize();
            SetSizeMode();
        }

        void btnFitToWindow_Click(object sender, EventArgs e)
        {
            previewControl.FitToWindow();
            SetSizeMode();
        }

        void previewControl_SizeModeChanged(object sender, EventArgs e)
        {
            SetSizeMode();
        }

        /// <summary>
        /// Exactly one of the two toolbar buttons is visible: Fit To Window in Normal size mode,
        /// Actual Size otherwise.
        /// </summary>
        void SetSizeMode()
        {
            this.btnFitToWindow.Visible = previewControl.SizeMode == PictureBoxSizeMode.Normal;
            this.btnActualSize.Visible = !(previewControl.SizeMode == PictureBoxSizeMode.Normal);
        }
        #endregion

        #region Collage
        /// <summary>
        /// Turning advanced on also checks chkCollage under updating, so its handler does not
        /// render a second time; one Preview follows.
        /// </summary>
        void chkAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            if (radioEffect.Checked)
            {
                if (this.chkAdvanced.Checked)
                {
                    updating = true;
                    this.chkCollage.Checked = true;
                    updating = false;
                }
                Preview();
            }
        }

        void btnCollage_Click(object sender, EventArgs e)
        {
            InitCollage(true);
        }

        void btnReload_Click(object sender, EventArgs e)
        {
            if (chkAdvanced.Checked)
            {
                Reload();
            }
            else
            {
                Convert(false);

            }

        }

        /// <summary>
        /// Without an accepted collage it opens the setup dialog. Otherwise it reinitialises the
        /// collage form with the current history and restarts it without a dialog. cancelPicture is
        /// raised during the rebuild, so a running countdown is abandoned.
        /// </summary>
        void Reload()
        {
            this.Refresh();
            if (photoCollageForm == null || !collageInitialized)
            {
                InitCollage(true);
            }
            else
            {
                try
                {
                    cancelPicture = true;
                    this.Cursor = Cursors.WaitCursor;

                    photoCollageForm.Init(wcImages, srcIndex);

                    // updating stays set through Start and Preview, so the checkbox assignments do
                    // not fire extra renders.
                    updating = true;
                    this.chkCollage.Checked = true;
                    this.chkAdvanced.Checked = true;

                    photoCollageForm.Start(true);

                    Preview();
                }
                catch (Exception ex)
                {
                    MyMsgBox.ErrorBoxDev(this, ex);
                }
                updating = false;
                cancelPicture = false;
                this.Cursor = Cursors.Default;

            }
        }

        /// <summary>
        /// Shows the collage dialog for the current history. On OK it turns on collage and advanced
        /// mode, copies the grid size from the dialog's track bars into the combos (value 4 becomes
        /// index 3), starts the form and marks it initialised. On Cancel it unchecks advanced. It
        /// returns whether OK was pressed, and updating and cancelPicture are cleared on every
        /// path.
        /// </summary>
        bool InitCollage(bool doPreview)
        {
            bool ok = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                cancelPicture = true;

                if (photoCollageForm == null)
                {
                    photoCollageForm = new PhotoCollageForm();
                }
                photoCollageForm.Init(wcImages, srcIndex);

                this.Cursor = Cursors.Default;
                // The wait cursor is removed while the modal dialog is open.
                if (photoCollageForm.ShowDialog() == DialogResult.OK)
                {
                    this.Refresh();
                    this.Cursor = Cursors.WaitCursor;

                    updating = true;
                    ok = true;
                    this.chkCollage.Checked = true;
                    this.chkAdvanced.Checked = true;
                    this.cmbWidth.SelectedIndex = photoCollageForm.trackCountX.Value - 1;
                    this.cmbHeight.SelectedIndex = photoCollageForm.trackCountY.Value - 1;
                    photoCollageForm.Start(false);
                    collageInitialized = true;
                    if (doPreview)
                    {
                        Preview();
                    }
                }
                else
                {
                    this.Refresh();
                    updating = true;
                    this.chkAdvanced.Checked = false;
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            updating = false;
            cancelPicture = false;
            this.Cursor = Cursors.Default;
            return ok;
        }
        #endregion

        #region files & folders
        /// <summary>
        /// Runs one GetFiles call per '|'-separated pattern and concatenates the results in pattern
        /// order.
        /// </summary>
        FileInfo[] GetFiles(DirectoryInfo directoryInfo, string ext)
        {
            string[] types = ext.Split('|');
            FileInfo[][] files = new FileInfo[types.Length][];
            int i = 0;
            foreach (string type in types)
            {
                files[i++] = directoryInfo.GetFiles(type);
            }

            int numfiles = 0;
            for (i = 0; i < files.Length; i++)
            {
                numfiles += files[i].Length;
            }

            FileInfo[] result = new FileInfo[numfiles];
            int j, k = 0;
            for (i = 0; i < files.Length; i++)
            {
                for (j = 0; j < files[i].Length; j++)
                {
                    result[k++] = files[i][j];
                }
            }
            return result;
        }

        /// <summary>
        /// Adds each image file of the chosen folder as a path-only entry, with no bitmap loaded
        /// here. srcIndex is forced to 0 after each add, so the next AddImage shifts the history by
        /// one slot and the last file found ends up in slot 0. It then selects slot 0 and renders
        /// with automatic output.
        /// </summary>
        void btnOpenFolder_Click(object sender, EventArgs e)
        {
            try
            {
                folderBrowserDialog2.SelectedPath = inputFolder;
                if (folderBrowserDialog2.ShowDialog() == DialogResult.OK)
                {
                    if (!Directory.Exists(folderBrowserDialog2.SelectedPath))
                    {
                        return;
                    }

                    Refresh();
                    inputFolder = folderBrowserDialog2.SelectedPath;

                    DirectoryInfo directoryInfo = new DirectoryInfo(inputFolder);
                    // Patterns are separated by '|' for GetFiles.
                    FileInfo[] fileInfos = GetFiles(directoryInfo, "*.jpg|*.jpeg|*.gif|*.png|*.tif|*.tiff|*.ico");
                    if (fileInfos.Length == 0)
                    {
                        MyMsgBox.InfoBox(this, LP.Text(staticVariables.language, LanguageItem.li_NoImagesInFolder).Replace("<foldername>", inputFolder), staticVariables);
                        return;
                    }
                    Cursor = Cursors.WaitCursor;
                    int k = 0;
                    foreach (FileInfo fileInfo in fileInfos)
                    {
                        try
                        {
                            AddImage(null, fileInfo.FullName);
                            this.srcIndex = 0;
                            k++;
                        }
                        catch { }
                    }
                    // k counts files added; nothing is rendered when none could be added.
                    if (k > 0)
                    {
                        SetIndex(0);
                        Convert(true);
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Removes every entry whose remove flag is set.
        /// </summary>
        void RemoveBadWebcamImages()
        {
            try
            {
                for (int i = 0; i < MAX_LEN; i++)
                {
                    if (wcImages[i] != null)
                    {
                        if (wcImages[i].remove)
                        {
                            RemoveWebcamImageAt(i);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Disposes the entry and closes the gap by moving later entries up one slot; the last slot
        /// becomes null. Example: removing slot 2 moves slot 3 to 2, slot 4 to 3, and so on.
        /// </summary>
        void RemoveWebcamImageAt(int index)
        {
            try
            {
                if (wcImages[index] != null)
                {
                    wcImages[index].Dispose();
                }
                for (int i = index; i < MAX_LEN - 1; i++)
                {
                    wcImages[i] = wcImages[i + 1];
                }
                wcImages[MAX_LEN - 1] = null;
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        void DisposeWebcamImage(int index)
        {
            DisposeWebcamImage(index, true);
        }

        /// <summary>
        /// makeNull true disposes the entry and empties its slot. False releases only the source
        /// and filtered bitmaps and keeps the entry in the history.
        /// </summary>
        void DisposeWebcamImage(int index, bool makeNull)
        {
            try
            {
                if (wcImages[index] == null) return;

                if (makeNull)
                {
                    wcImages[index].Dispose();
                    wcImages[index] = null;
                }
                else
                {
                    wcImages[index].DisposeSrc(staticVariables);
                    wcImages[index].DisposeDst();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// dstOnly drops only the cached filtered copies; otherwise every entry is disposed and its
        /// slot cleared.
        /// </summary>
        void DisposeWebcamImages(bool dstOnly)
        {
            try
            {
                for (int i = 0; i < MAX_LEN; i++)
                {
                    if (wcImages[i] != null)
                    {
                        if (dstOnly)
                        {
                            wcImages[i].DisposeDst();
                        }
                        else
                        {
                            wcImages[i].Dispose();
                            wcImages[i] = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Current source bitmap, looked up through GetSrcImg on every read.
        /// </summary>
        Bitmap srcImg
        {
            get
            {
                return GetSrcImg(this.srcIndex);
            }
        }

        /// <summary>
        /// Returns null for an index out of range or an empty slot. If an entry has no bitmap and
        /// is flagged for removal, it is removed and the lookup is retried on whatever moved into
        /// the same slot.
        /// </summary>
        Bitmap GetSrcImg(int index)
        {
            Bitmap bitmap = null;
            try
            {
                if (index >= 0 && index < MAX_LEN)
                {
                    if (wcImages[index] != null)
                    {
                        bitmap = wcImages[index].srcImg;

                        if (bitmap == null && wcImages[index].remove)
                        {
                            RemoveWebcamImageAt(index);
                            if (wcImages[index] != null)
                            {
                                bitmap = GetSrcImg(index);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            return bitmap;
        }
        #endregion

        #region imagesControl
        /// <summary>
        /// Handles selection and removal from the thumbnail strip. A removal deletes the entry,
        /// walks the current index down to the nearest occupied slot (stopping at 0) and makes it
        /// current; the preview is hidden when that slot is empty. Re-rendering is skipped in
        /// advanced collage mode.
        /// </summary>
        void imagesControl_IndexChanged(object sender, EventArgs e)
        {
            int temp = imagesControl.index;

            if (temp >= 0 && temp < MAX_LEN)
            {
                if (wcImages[temp] != null)
                {
                    if (imagesControl.remove)
                    {
                        imagesControl.remove = false;
                        RemoveWebcamImageAt(temp);

                        int newIndex = srcIndex;

                        // Example: with srcIndex 2 and slots 2 and 1 empty after the removal,
                        // newIndex ends at 0.
                        while (wcImages[newIndex] == null && newIndex > 0)
                        {
                            newIndex--;
                        }

                        SetIndex(newIndex);

                        if (wcImages[srcIndex] == null)
                        {
                            previewControl.Hide(true);
                        }
                        else
                        {
                            // && binds tighter than ||, so pop-art mode always re-renders and
                            // effect mode does so only without advanced collage.
                            if (radioPopArt.Checked || radioEffect.Checked && !chkAdvanced.Checked)
                            {
                                Convert(false);
                            }
                        }

                    }
                    else
                    {
                        SetIndex(temp);
                        if (radioPopArt.Checked || radioEffect.Checked && !chkAdvanced.Checked)
                        {
                            Convert(false);
                        }
                    }

                }
            }
        }
        #endregion

        #region clear & save & print
        /// <summary>
        /// Disposes the whole history and the collage form. SetIndex(0) then points the effect
        /// controls at a null source and empties the strip, and the preview is hidden.
        /// </summary>
        void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                DisposeWebcamImages(false);
                if (photoCollageForm != null)
                {
                    photoCollageForm.Dispose();
                    photoCollageForm = null;
                }
                SetIndex(0);
                previewControl.Hide(true);
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
        }

        /// <summary>
        /// Manual save of the current result under the next sequential name; only the left button
        /// reacts.
        /// </summary>
        void picSave_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            try
            {
                if (dstImg != null)
                {
                    this.Cursor = Cursors.WaitCursor;
                    // index is advanced before naming, so each manual save gets the next number.
                    index++;
                    Save(GetDocumentName());
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        void picPrint_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            try
            {
                if (dstImg != null)
                {
                    this.Cursor = Cursors.WaitCursor;
                    index++;
                    Print(GetDocumentName());
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBoxDev(this, ex);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Copying to the clipboard is refused for the Trial registration type.
        /// </summary>
        void btnCopy_Click(object sender, EventArgs e)
        {
            if (dstImg == null)
            {
                return;
            }
            try
            {
                if (staticVariables.regType == RegistrationType.Trial)
                {
                    MyMsgBox.ErrorBox(this, LanguageItem.li_FullVersionOnly, staticVariables);
                }
                else
                {
                    this.Cursor = Cursors.WaitCursor;
                    Clipboard.SetImage(dstImg);
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, LanguageItem.li_CopyProblem, staticVariables);
            }
            this.Cursor = Cursors.Default;
        }
        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private PopArtBooth.Controls.EffectControl effectControl2;
        private PopArtBooth.Controls.EffectControl effectControl1;
        private System.Windows.Forms.Button btnAndyWarhol;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        public System.Windows.Forms.ComboBox cmbPrinters;
        public PopArtBooth.Controls.MyCheckBox chkPrintPhotos;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pictureBox16;
        public PopArtBooth.Controls.MyCheckBox chkSavePhotos;
        private System.Windows.Forms.PictureBox pictureBox17;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.PictureBox videoPanel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panelVideoBorder;
        private System.Windows.Forms.PictureBox picTakePicture;
        private PopArtBooth.Controls.ImagesControl imagesControl;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
        private System.Windows.Forms.PageSetupDialog pageSetupDialog;
        private System.Windows.Forms.TextBox txtOutputFolder;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton btnOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnPageSetup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnPrintPreview;
        private System.Windows.Forms.ToolStripDropDownButton btnLanguage;
        private System.Windows.Forms.ToolStripMenuItem menuEnglish2;
        private System.Windows.Forms.ToolStripMenuItem menuFrench2;
        private System.Windows.Forms.ToolStripMenuItem menuGerman2;
        private System.Windows.Forms.ToolStripMenuItem menuSpanish2;
        private System.Windows.Forms.ToolStripMenuItem menuItalian2;
        private System.Windows.Forms.ToolStripMenuItem menuPortuguese2;
        private System.Windows.Forms.ToolStripMenuItem menuDutch2;
        private System.Windows.Forms.ToolStripButton btnEnterKey;
        private System.Windows.Forms.ToolStripButton btnOrder;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton btnAbout;
        public PopArtBooth.Controls.MyCheckBox chkCombineImages;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Button btnSaveImages;
        public System.Windows.Forms.ComboBox cmbAndyWarhol;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Panel panel7;
        public PopArtBooth.Controls.MyCheckBox chkTimer;
        private System.Windows.Forms.PictureBox pictureBox2;
        public System.Windows.Forms.ComboBox cmbTimer;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblTimer;
        public System.Windows.Forms.ComboBox cmbWidth;
        private System.Windows.Forms.Panel panel9;
        public PopArtBooth.Controls.MyCheckBox chkCollage;
        public System.Windows.Forms.ComboBox cmbHeight;
        private System.Windows.Forms.Panel panelEffect;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelPopArt;
        private PopArtBooth.Controls.MyRadioButton radioPopArt;
        private PopArtBooth.Controls.MyRadioButton radioEffect;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblWidth;
        private FotoviewLibrary.Controls.ColorAndPicker colorAndPicker;
        private System.Windows.Forms.ToolStripButton btnSound;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.ToolStripButton btnProperties;
        private System.Windows.Forms.Label lblSpacing;
        public System.Windows.Forms.ComboBox cmbSpacing;
        private PopArtBooth.Controls.MyButton btnCollage;
        public PopArtBooth.Controls.MyCheckBox chkAdvanced;
        private System.Windows.Forms.Label lblColor;
        private FotoviewLibrary.Controls.PreviewControl previewControl;
        private System.Windows.Forms.ToolStripButton btnActualSize;
        private System.Windows.Forms.ToolStripButton btnFitToWindow;
        private System.Windows.Forms.ProgressBar progressBarCollage;
        private System.Windows.Forms.ToolStripButton btnFlash;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton btnOpenFolder;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog2;
        private PopArtBooth.Controls.MyButton btnReload;
        private System.Windows.Forms.ToolStripButton btnClear;
        public PopArtBooth.Controls.MyCheckBox chkContinuously;
        private System.Windows.Forms.PictureBox picSave;
        private System.Windows.Forms.PictureBox picPrint;
        private System.Windows.Forms.ToolStripButton btnCopy;

        /// <summary>
        /// Disposes only the components container. The capture graph and the image history are
        /// released in FormMain_FormClosing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a left panel with the live video, the shutter button and the option
        /// panels, and a right split area with the toolbar and preview above the thumbnail strip.
        /// It also wires the events, routing most controls' KeyDown and TakePicture events to the
        /// shared handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelEffect = new System.Windows.Forms.Panel();
            this.btnReload = new PopArtBooth.Controls.MyButton();
            this.btnCollage = new PopArtBooth.Controls.MyButton();
            this.cmbSpacing = new System.Windows.Forms.ComboBox();
            this.lblSpacing = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.effectControl1 = new PopArtBooth.Controls.EffectControl();
            this.cmbWidth = new System.Windows.Forms.ComboBox();
            this.cmbHeight = new System.Windows.Forms.ComboBox();
            this.chkAdvanced = new PopArtBooth.Controls.MyCheckBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.effectControl2 = new PopArtBooth.Controls.EffectControl();
            this.lblColor = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.colorAndPicker = new FotoviewLibrary.Controls.ColorAndPicker();
            this.chkCollage = new PopArtBooth.Controls.MyCheckBox();
            this.panelPopArt = new System.Windows.Forms.Panel();
            this.cmbAndyWarhol = new System.Windows.Forms.ComboBox();
            this.btnAndyWarhol = new System.Windows.Forms.Button();
            this.chkCombineImages = new PopArtBooth.Controls.MyCheckBox();
            this.radioPopArt = new PopArtBooth.Controls.MyRadioButton();
            this.radioEffect = new PopArtBooth.Controls.MyRadioButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.picPrint = new System.Windows.Forms.PictureBox();
            this.chkPrintPhotos = new PopArtBooth.Controls.MyCheckBox();
            this.cmbPrinters = new System.Windows.Forms.ComboBox();
            this.pictureBox16 = new System.Windows.Forms.PictureBox();
            this.panel7 = new System.Windows.Forms.Panel();
            this.chkContinuously = new PopArtBooth.Controls.MyCheckBox();
            this.chkTimer = new PopArtBooth.Controls.MyCheckBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.cmbTimer = new System.Windows.Forms.ComboBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.picSave = new System.Windows.Forms.PictureBox();
            this.txtOutputFolder = new System.Windows.Forms.TextBox();
            this.btnSaveImages = new System.Windows.Forms.Button();
            this.chkSavePhotos = new PopArtBooth.Controls.MyCheckBox();
            this.pictureBox17 = new System.Windows.Forms.PictureBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.lblTimer = new System.Windows.Forms.Label();
            this.picTakePicture = new System.Windows.Forms.PictureBox();
            this.panelVideoBorder = new System.Windows.Forms.Panel();
            this.videoPanel = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.previewControl = new FotoviewLibrary.Controls.PreviewControl();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.btnOpen = new System.Windows.Forms.ToolStripButton();
            this.btnOpenFolder = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnPrintPreview = new System.Windows.Forms.ToolStripButton();
            this.btnPageSetup = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCopy = new System.Windows.Forms.ToolStripButton();
            this.btnProperties = new System.Windows.Forms.ToolStripButton();
            this.btnSound = new System.Windows.Forms.ToolStripButton();
            this.btnFlash = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.btnActualSize = new System.Windows.Forms.ToolStripButton();
            this.btnFitToWindow = new System.Windows.Forms.ToolStripButton();
            this.btnClear = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnLanguage = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuEnglish2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFrench2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGerman2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSpanish2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItalian2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPortuguese2 = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDutch2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAbout = new System.Windows.Forms.ToolStripButton();
            this.btnEnterKey = new System.Windows.Forms.ToolStripButton();
            this.btnOrder = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.progressBarCollage = new System.Windows.Forms.ProgressBar();
            this.panel9 = new System.Windows.Forms.Panel();
            this.imagesControl = new PopArtBooth.Controls.ImagesControl();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            this.panel8 = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.button5 = new System.Windows.Forms.Button();
            this.folderBrowserDialog2 = new System.Windows.Forms.FolderBrowserDialog();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelEffect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelPopArt.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPrint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).BeginInit();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSave)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).BeginInit();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTakePicture)).BeginInit();
            this.panelVideoBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.videoPanel)).BeginInit();
            this.panel2.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.panel9.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(12, 104);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(106, 18);
            this.radioButton1.TabIndex = 5;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "Rotate by angle";
            this.radioButton1.UseVisualStyleBackColor = false;
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.Location = new System.Drawing.Point(12, 20);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(114, 18);
            this.radioButton2.TabIndex = 0;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Rotate Clockwise";
            this.radioButton2.UseVisualStyleBackColor = false;
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(12, 48);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(125, 18);
            this.radioButton3.TabIndex = 4;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Rotate 180 degrees";
            this.radioButton3.UseVisualStyleBackColor = false;
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(12, 76);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(150, 18);
            this.radioButton4.TabIndex = 2;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "Rotate Counterclockwise";
            this.radioButton4.UseVisualStyleBackColor = false;
            // 
            // printDocument
            // 
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel6);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(284, 734);
            this.panel1.TabIndex = 139;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
            this.panel3.Controls.Add(this.panelEffect);
            this.panel3.Controls.Add(this.panelPopArt);
            this.panel3.Controls.Add(this.radioPopArt);
            this.panel3.Controls.Add(this.radioEffect);
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.panel7);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 272);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(284, 462);
            this.panel3.TabIndex = 111;
            // 
            // panelEffect
            // 
            this.panelEffect.BackColor = System.Drawing.Color.LightGray;
            this.panelEffect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelEffect.BackgroundImage")));
            this.panelEffect.Controls.Add(this.btnReload);
            this.panelEffect.Controls.Add(this.btnCollage);
            this.panelEffect.Controls.Add(this.cmbSpacing);
            this.panelEffect.Controls.Add(this.lblSpacing);
            this.panelEffect.Controls.Add(this.lblWidth);
            this.panelEffect.Controls.Add(this.effectControl1);
            this.panelEffect.Controls.Add(this.cmbWidth);
            this.panelEffect.Controls.Add(this.cmbHeight);
            this.panelEffect.Controls.Add(this.chkAdvanced);
            this.panelEffect.Controls.Add(this.lblHeight);
            this.panelEffect.Controls.Add(this.effectControl2);
            this.panelEffect.Controls.Add(this.lblColor);
            this.panelEffect.Controls.Add(this.pictureBox1);
            this.panelEffect.Controls.Add(this.colorAndPicker);
            this.panelEffect.Controls.Add(this.chkCollage);
            this.panelEffect.ForeColor = System.Drawing.Color.White;
            this.panelEffect.Location = new System.Drawing.Point(8, 32);
            this.panelEffect.Name = "panelEffect";
            this.panelEffect.Size = new System.Drawing.Size(268, 192);
            this.panelEffect.TabIndex = 116;
            // 
            // btnReload
            // 
            this.btnReload.BackColor = System.Drawing.Color.White;
            this.btnReload.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnReload.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReload.ForeColor = System.Drawing.Color.Black;
            this.btnReload.Image = ((System.Drawing.Image)(resources.GetObject("btnReload.Image")));
            this.btnReload.Location = new System.Drawing.Point(236, 100);
            this.btnReload.Name = "btnReload";
            this.btnReload.Size = new System.Drawing.Size(22, 22);
            this.btnReload.TabIndex = 170;
            this.btnReload.UseVisualStyleBackColor = false;
            this.btnReload.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // btnCollage
            // 
            this.btnCollage.BackColor = System.Drawing.Color.White;
            this.btnCollage.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnCollage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCollage.ForeColor = System.Drawing.Color.Black;
            this.btnCollage.Image = ((System.Drawing.Image)(resources.GetObject("btnCollage.Image")));
            this.btnCollage.Location = new System.Drawing.Point(208, 100);
            this.btnCollage.Name = "btnCollage";
            this.btnCollage.Size = new System.Drawing.Size(22, 22);
            this.btnCollage.TabIndex = 169;
            this.btnCollage.UseVisualStyleBackColor = false;
            this.btnCollage.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.btnCollage.Click += new System.EventHandler(this.btnCollage_Click);
            // 
            // cmbSpacing
            // 
            this.cmbSpacing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSpacing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbSpacing.Location = new System.Drawing.Point(84, 132);
            this.cmbSpacing.Name = "cmbSpacing";
            this.cmbSpacing.Size = new System.Drawing.Size(52, 21);
            this.cmbSpacing.TabIndex = 166;
            this.cmbSpacing.SelectedIndexChanged += new System.EventHandler(this.cmbSpacing_SelectedIndexChanged);
            this.cmbSpacing.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // lblSpacing
            // 
            this.lblSpacing.BackColor = System.Drawing.Color.Transparent;
            this.lblSpacing.ForeColor = System.Drawing.Color.Black;
            this.lblSpacing.Location = new System.Drawing.Point(12, 136);
            this.lblSpacing.Name = "lblSpacing";
            this.lblSpacing.Size = new System.Drawing.Size(68, 16);
            this.lblSpacing.TabIndex = 167;
            this.lblSpacing.Text = "Spacing";
            // 
            // lblWidth
            // 
            this.lblWidth.BackColor = System.Drawing.Color.Transparent;
            this.lblWidth.ForeColor = System.Drawing.Color.Black;
            this.lblWidth.Location = new System.Drawing.Point(140, 136);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblWidth.Size = new System.Drawing.Size(64, 16);
            this.lblWidth.TabIndex = 163;
            this.lblWidth.Text = "Width";
            // 
            // effectControl1
            // 
            this.effectControl1.BackColor = System.Drawing.Color.Transparent;
            this.effectControl1.ForeColor = System.Drawing.Color.Black;
            this.effectControl1.Image = null;
            this.effectControl1.Location = new System.Drawing.Point(8, 8);
            this.effectControl1.Name = "effectControl1";
            this.effectControl1.Size = new System.Drawing.Size(252, 25);
            this.effectControl1.TabIndex = 143;
            this.effectControl1.FilterChanged += new System.EventHandler(this.effectControl1_FilterChanged);
            this.effectControl1.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.effectControl1.CheckedChanged += new System.EventHandler(this.effectControl1_CheckedChanged);
            this.effectControl1.SetImage += new System.EventHandler(this.effectControl1_SetImage);
            // 
            // cmbWidth
            // 
            this.cmbWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWidth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbWidth.Location = new System.Drawing.Point(208, 132);
            this.cmbWidth.Name = "cmbWidth";
            this.cmbWidth.Size = new System.Drawing.Size(52, 21);
            this.cmbWidth.TabIndex = 101;
            this.cmbWidth.SelectedIndexChanged += new System.EventHandler(this.cmbWidth_SelectedIndexChanged);
            this.cmbWidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // cmbHeight
            // 
            this.cmbHeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbHeight.Location = new System.Drawing.Point(208, 160);
            this.cmbHeight.Name = "cmbHeight";
            this.cmbHeight.Size = new System.Drawing.Size(52, 21);
            this.cmbHeight.TabIndex = 162;
            this.cmbHeight.SelectedIndexChanged += new System.EventHandler(this.cmbHeight_SelectedIndexChanged);
            this.cmbHeight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // chkAdvanced
            // 
            this.chkAdvanced.AutoSize = true;
            this.chkAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.chkAdvanced.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAdvanced.ForeColor = System.Drawing.Color.Black;
            this.chkAdvanced.Location = new System.Drawing.Point(64, 104);
            this.chkAdvanced.Name = "chkAdvanced";
            this.chkAdvanced.Size = new System.Drawing.Size(75, 17);
            this.chkAdvanced.TabIndex = 168;
            this.chkAdvanced.Text = "Advanced";
            this.chkAdvanced.UseVisualStyleBackColor = false;
            this.chkAdvanced.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.chkAdvanced.CheckedChanged += new System.EventHandler(this.chkAdvanced_CheckedChanged);
            // 
            // lblHeight
            // 
            this.lblHeight.BackColor = System.Drawing.Color.Transparent;
            this.lblHeight.ForeColor = System.Drawing.Color.Black;
            this.lblHeight.Location = new System.Drawing.Point(140, 164);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblHeight.Size = new System.Drawing.Size(64, 16);
            this.lblHeight.TabIndex = 164;
            this.lblHeight.Text = "Height";
            // 
            // effectControl2
            // 
            this.effectControl2.BackColor = System.Drawing.Color.Transparent;
            this.effectControl2.ForeColor = System.Drawing.Color.Black;
            this.effectControl2.Image = null;
            this.effectControl2.Location = new System.Drawing.Point(8, 36);
            this.effectControl2.Name = "effectControl2";
            this.effectControl2.Size = new System.Drawing.Size(252, 25);
            this.effectControl2.TabIndex = 144;
            this.effectControl2.FilterChanged += new System.EventHandler(this.effectControl2_FilterChanged);
            this.effectControl2.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.effectControl2.CheckedChanged += new System.EventHandler(this.effectControl2_CheckedChanged);
            this.effectControl2.SetImage += new System.EventHandler(this.effectControl2_SetImage);
            // 
            // lblColor
            // 
            this.lblColor.BackColor = System.Drawing.Color.Transparent;
            this.lblColor.ForeColor = System.Drawing.Color.Black;
            this.lblColor.Location = new System.Drawing.Point(12, 164);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(68, 16);
            this.lblColor.TabIndex = 168;
            this.lblColor.Text = "Color";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(8, 72);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 113;
            this.pictureBox1.TabStop = false;
            // 
            // colorAndPicker
            // 
            this.colorAndPicker.BackColor = System.Drawing.Color.Transparent;
            this.colorAndPicker.Color = System.Drawing.Color.White;
            this.colorAndPicker.Location = new System.Drawing.Point(84, 160);
            this.colorAndPicker.Name = "colorAndPicker";
            this.colorAndPicker.Size = new System.Drawing.Size(52, 24);
            this.colorAndPicker.TabIndex = 99;
            this.colorAndPicker.ColorChanged += new System.EventHandler(this.colorAndPicker_ColorChanged);
            this.colorAndPicker.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // chkCollage
            // 
            this.chkCollage.AutoSize = true;
            this.chkCollage.BackColor = System.Drawing.Color.Transparent;
            this.chkCollage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCollage.ForeColor = System.Drawing.Color.Black;
            this.chkCollage.Location = new System.Drawing.Point(64, 76);
            this.chkCollage.Name = "chkCollage";
            this.chkCollage.Size = new System.Drawing.Size(61, 17);
            this.chkCollage.TabIndex = 161;
            this.chkCollage.Text = "Collage";
            this.chkCollage.UseVisualStyleBackColor = false;
            this.chkCollage.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.chkCollage.CheckedChanged += new System.EventHandler(this.chkCollage_CheckedChanged);
            // 
            // panelPopArt
            // 
            this.panelPopArt.BackColor = System.Drawing.Color.Transparent;
            this.panelPopArt.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPopArt.BackgroundImage")));
            this.panelPopArt.Controls.Add(this.cmbAndyWarhol);
            this.panelPopArt.Controls.Add(this.btnAndyWarhol);
            this.panelPopArt.Controls.Add(this.chkCombineImages);
            this.panelPopArt.Location = new System.Drawing.Point(8, 32);
            this.panelPopArt.Name = "panelPopArt";
            this.panelPopArt.Size = new System.Drawing.Size(268, 64);
            this.panelPopArt.TabIndex = 99;
            // 
            // cmbAndyWarhol
            // 
            this.cmbAndyWarhol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAndyWarhol.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbAndyWarhol.Location = new System.Drawing.Point(12, 8);
            this.cmbAndyWarhol.Name = "cmbAndyWarhol";
            this.cmbAndyWarhol.Size = new System.Drawing.Size(220, 21);
            this.cmbAndyWarhol.TabIndex = 161;
            this.cmbAndyWarhol.SelectedIndexChanged += new System.EventHandler(this.cmbAndyWarhol_SelectedIndexChanged);
            this.cmbAndyWarhol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // btnAndyWarhol
            // 
            this.btnAndyWarhol.BackColor = System.Drawing.Color.White;
            this.btnAndyWarhol.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAndyWarhol.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAndyWarhol.ForeColor = System.Drawing.Color.Black;
            this.btnAndyWarhol.Image = ((System.Drawing.Image)(resources.GetObject("btnAndyWarhol.Image")));
            this.btnAndyWarhol.Location = new System.Drawing.Point(240, 8);
            this.btnAndyWarhol.Name = "btnAndyWarhol";
            this.btnAndyWarhol.Size = new System.Drawing.Size(20, 20);
            this.btnAndyWarhol.TabIndex = 133;
            this.btnAndyWarhol.UseVisualStyleBackColor = false;
            this.btnAndyWarhol.Click += new System.EventHandler(this.btnAndyWarhol_Click);
            this.btnAndyWarhol.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // chkCombineImages
            // 
            this.chkCombineImages.AutoSize = true;
            this.chkCombineImages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCombineImages.ForeColor = System.Drawing.Color.Black;
            this.chkCombineImages.Location = new System.Drawing.Point(12, 36);
            this.chkCombineImages.Name = "chkCombineImages";
            this.chkCombineImages.Size = new System.Drawing.Size(140, 17);
            this.chkCombineImages.TabIndex = 160;
            this.chkCombineImages.Text = "Combine multiple photos";
            this.chkCombineImages.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.chkCombineImages.CheckedChanged += new System.EventHandler(this.chkCombineImages_CheckedChanged);
            // 
            // radioPopArt
            // 
            this.radioPopArt.AutoSize = true;
            this.radioPopArt.BackColor = System.Drawing.Color.Transparent;
            this.radioPopArt.Checked = true;
            this.radioPopArt.ForeColor = System.Drawing.Color.White;
            this.radioPopArt.Location = new System.Drawing.Point(14, 8);
            this.radioPopArt.Name = "radioPopArt";
            this.radioPopArt.Size = new System.Drawing.Size(60, 17);
            this.radioPopArt.TabIndex = 118;
            this.radioPopArt.TabStop = true;
            this.radioPopArt.Text = "Pop Art";
            this.radioPopArt.UseVisualStyleBackColor = false;
            this.radioPopArt.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.radioPopArt.CheckedChanged += new System.EventHandler(this.radioPopArt_CheckedChanged);
            // 
            // radioEffect
            // 
            this.radioEffect.AutoSize = true;
            this.radioEffect.BackColor = System.Drawing.Color.Transparent;
            this.radioEffect.ForeColor = System.Drawing.Color.White;
            this.radioEffect.Location = new System.Drawing.Point(116, 8);
            this.radioEffect.Name = "radioEffect";
            this.radioEffect.Size = new System.Drawing.Size(53, 17);
            this.radioEffect.TabIndex = 117;
            this.radioEffect.Text = "Effect";
            this.radioEffect.UseVisualStyleBackColor = false;
            this.radioEffect.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.radioEffect.CheckedChanged += new System.EventHandler(this.radioEffect_CheckedChanged);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.LightGray;
            this.panel5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel5.BackgroundImage")));
            this.panel5.Controls.Add(this.picPrint);
            this.panel5.Controls.Add(this.chkPrintPhotos);
            this.panel5.Controls.Add(this.cmbPrinters);
            this.panel5.Controls.Add(this.pictureBox16);
            this.panel5.ForeColor = System.Drawing.Color.Black;
            this.panel5.Location = new System.Drawing.Point(8, 388);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(268, 64);
            this.panel5.TabIndex = 109;
            // 
            // picPrint
            // 
            this.picPrint.BackColor = System.Drawing.Color.Transparent;
            this.picPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picPrint.Image = ((System.Drawing.Image)(resources.GetObject("picPrint.Image")));
            this.picPrint.Location = new System.Drawing.Point(248, 36);
            this.picPrint.Name = "picPrint";
            this.picPrint.Size = new System.Drawing.Size(12, 12);
            this.picPrint.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picPrint.TabIndex = 156;
            this.picPrint.TabStop = false;
            this.picPrint.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picPrint_MouseDown);
            // 
            // chkPrintPhotos
            // 
            this.chkPrintPhotos.AutoSize = true;
            this.chkPrintPhotos.BackColor = System.Drawing.Color.Transparent;
            this.chkPrintPhotos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPrintPhotos.Location = new System.Drawing.Point(60, 8);
            this.chkPrintPhotos.Name = "chkPrintPhotos";
            this.chkPrintPhotos.Size = new System.Drawing.Size(146, 17);
            this.chkPrintPhotos.TabIndex = 101;
            this.chkPrintPhotos.Text = "Automatically print photos";
            this.chkPrintPhotos.UseVisualStyleBackColor = false;
            this.chkPrintPhotos.TakePicture += new System.EventHandler(this.control_TakePicture);
            // 
            // cmbPrinters
            // 
            this.cmbPrinters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrinters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbPrinters.Location = new System.Drawing.Point(60, 32);
            this.cmbPrinters.Name = "cmbPrinters";
            this.cmbPrinters.Size = new System.Drawing.Size(180, 21);
            this.cmbPrinters.TabIndex = 100;
            this.cmbPrinters.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // pictureBox16
            // 
            this.pictureBox16.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox16.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox16.Image")));
            this.pictureBox16.Location = new System.Drawing.Point(8, 8);
            this.pictureBox16.Name = "pictureBox16";
            this.pictureBox16.Size = new System.Drawing.Size(48, 48);
            this.pictureBox16.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox16.TabIndex = 102;
            this.pictureBox16.TabStop = false;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.LightGray;
            this.panel7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel7.BackgroundImage")));
            this.panel7.Controls.Add(this.chkContinuously);
            this.panel7.Controls.Add(this.chkTimer);
            this.panel7.Controls.Add(this.pictureBox2);
            this.panel7.Controls.Add(this.cmbTimer);
            this.panel7.ForeColor = System.Drawing.Color.Black;
            this.panel7.Location = new System.Drawing.Point(8, 236);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(268, 64);
            this.panel7.TabIndex = 114;
            // 
            // chkContinuously
            // 
            this.chkContinuously.AutoSize = true;
            this.chkContinuously.BackColor = System.Drawing.Color.Transparent;
            this.chkContinuously.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkContinuously.Location = new System.Drawing.Point(60, 36);
            this.chkContinuously.Name = "chkContinuously";
            this.chkContinuously.Size = new System.Drawing.Size(86, 17);
            this.chkContinuously.TabIndex = 114;
            this.chkContinuously.Text = "Continuously";
            this.chkContinuously.UseVisualStyleBackColor = false;
            this.chkContinuously.TakePicture += new System.EventHandler(this.control_TakePicture);
            // 
            // chkTimer
            // 
            this.chkTimer.AutoSize = true;
            this.chkTimer.BackColor = System.Drawing.Color.Transparent;
            this.chkTimer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkTimer.Location = new System.Drawing.Point(60, 12);
            this.chkTimer.Name = "chkTimer";
            this.chkTimer.Size = new System.Drawing.Size(79, 17);
            this.chkTimer.TabIndex = 101;
            this.chkTimer.Text = "Use a timer";
            this.chkTimer.UseVisualStyleBackColor = false;
            this.chkTimer.TakePicture += new System.EventHandler(this.control_TakePicture);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(8, 8);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(48, 48);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 113;
            this.pictureBox2.TabStop = false;
            // 
            // cmbTimer
            // 
            this.cmbTimer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbTimer.Location = new System.Drawing.Point(200, 32);
            this.cmbTimer.Name = "cmbTimer";
            this.cmbTimer.Size = new System.Drawing.Size(60, 21);
            this.cmbTimer.TabIndex = 100;
            this.cmbTimer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.LightGray;
            this.panel4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel4.BackgroundImage")));
            this.panel4.Controls.Add(this.picSave);
            this.panel4.Controls.Add(this.txtOutputFolder);
            this.panel4.Controls.Add(this.btnSaveImages);
            this.panel4.Controls.Add(this.chkSavePhotos);
            this.panel4.Controls.Add(this.pictureBox17);
            this.panel4.ForeColor = System.Drawing.Color.Black;
            this.panel4.Location = new System.Drawing.Point(8, 312);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(268, 64);
            this.panel4.TabIndex = 108;
            // 
            // picSave
            // 
            this.picSave.BackColor = System.Drawing.Color.Transparent;
            this.picSave.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picSave.Image = ((System.Drawing.Image)(resources.GetObject("picSave.Image")));
            this.picSave.Location = new System.Drawing.Point(248, 36);
            this.picSave.Name = "picSave";
            this.picSave.Size = new System.Drawing.Size(12, 12);
            this.picSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picSave.TabIndex = 155;
            this.picSave.TabStop = false;
            this.picSave.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSave_MouseDown);
            // 
            // txtOutputFolder
            // 
            this.txtOutputFolder.BackColor = System.Drawing.Color.White;
            this.txtOutputFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOutputFolder.Location = new System.Drawing.Point(60, 32);
            this.txtOutputFolder.Name = "txtOutputFolder";
            this.txtOutputFolder.ReadOnly = true;
            this.txtOutputFolder.Size = new System.Drawing.Size(156, 20);
            this.txtOutputFolder.TabIndex = 154;
            this.txtOutputFolder.Text = "C:\\";
            this.txtOutputFolder.Click += new System.EventHandler(this.txtOutputFolder_Click);
            this.txtOutputFolder.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // btnSaveImages
            // 
            this.btnSaveImages.BackColor = System.Drawing.Color.White;
            this.btnSaveImages.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSaveImages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSaveImages.ForeColor = System.Drawing.Color.Black;
            this.btnSaveImages.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveImages.Image")));
            this.btnSaveImages.Location = new System.Drawing.Point(220, 32);
            this.btnSaveImages.Name = "btnSaveImages";
            this.btnSaveImages.Size = new System.Drawing.Size(20, 20);
            this.btnSaveImages.TabIndex = 153;
            this.btnSaveImages.UseVisualStyleBackColor = false;
            this.btnSaveImages.Click += new System.EventHandler(this.btnSaveImages_Click);
            // 
            // chkSavePhotos
            // 
            this.chkSavePhotos.AutoSize = true;
            this.chkSavePhotos.BackColor = System.Drawing.Color.Transparent;
            this.chkSavePhotos.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSavePhotos.Location = new System.Drawing.Point(60, 8);
            this.chkSavePhotos.Name = "chkSavePhotos";
            this.chkSavePhotos.Size = new System.Drawing.Size(149, 17);
            this.chkSavePhotos.TabIndex = 107;
            this.chkSavePhotos.Text = "Automatically save photos";
            this.chkSavePhotos.UseVisualStyleBackColor = false;
            this.chkSavePhotos.TakePicture += new System.EventHandler(this.control_TakePicture);
            // 
            // pictureBox17
            // 
            this.pictureBox17.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox17.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox17.Image")));
            this.pictureBox17.Location = new System.Drawing.Point(8, 8);
            this.pictureBox17.Name = "pictureBox17";
            this.pictureBox17.Size = new System.Drawing.Size(48, 48);
            this.pictureBox17.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox17.TabIndex = 106;
            this.pictureBox17.TabStop = false;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Black;
            this.panel6.Controls.Add(this.lblTimer);
            this.panel6.Controls.Add(this.picTakePicture);
            this.panel6.Controls.Add(this.panelVideoBorder);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(284, 272);
            this.panel6.TabIndex = 112;
            // 
            // lblTimer
            // 
            this.lblTimer.AutoSize = true;
            this.lblTimer.Font = new System.Drawing.Font("Times New Roman", 36F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTimer.ForeColor = System.Drawing.Color.LightGray;
            this.lblTimer.Location = new System.Drawing.Point(216, 216);
            this.lblTimer.Name = "lblTimer";
            this.lblTimer.Size = new System.Drawing.Size(72, 55);
            this.lblTimer.TabIndex = 118;
            this.lblTimer.Text = "10";
            this.lblTimer.Visible = false;
            // 
            // picTakePicture
            // 
            this.picTakePicture.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTakePicture.Image = ((System.Drawing.Image)(resources.GetObject("picTakePicture.Image")));
            this.picTakePicture.Location = new System.Drawing.Point(116, 216);
            this.picTakePicture.Name = "picTakePicture";
            this.picTakePicture.Size = new System.Drawing.Size(50, 50);
            this.picTakePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTakePicture.TabIndex = 117;
            this.picTakePicture.TabStop = false;
            this.picTakePicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picTakePicture_MouseDown);
            // 
            // panelVideoBorder
            // 
            this.panelVideoBorder.BackColor = System.Drawing.Color.LightGray;
            this.panelVideoBorder.Controls.Add(this.videoPanel);
            this.panelVideoBorder.Location = new System.Drawing.Point(8, 8);
            this.panelVideoBorder.Name = "panelVideoBorder";
            this.panelVideoBorder.Size = new System.Drawing.Size(268, 204);
            this.panelVideoBorder.TabIndex = 116;
            // 
            // videoPanel
            // 
            this.videoPanel.BackColor = System.Drawing.Color.Black;
            this.videoPanel.Location = new System.Drawing.Point(4, 4);
            this.videoPanel.Name = "videoPanel";
            this.videoPanel.Size = new System.Drawing.Size(260, 196);
            this.videoPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.videoPanel.TabIndex = 112;
            this.videoPanel.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.LightGray;
            this.panel2.Controls.Add(this.splitContainer);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.ForeColor = System.Drawing.Color.Black;
            this.panel2.Location = new System.Drawing.Point(288, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(728, 734);
            this.panel2.TabIndex = 140;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.BackColor = System.Drawing.Color.White;
            this.splitContainer.Panel1.Controls.Add(this.previewControl);
            this.splitContainer.Panel1.Controls.Add(this.toolStripMain);
            this.splitContainer.Panel1.Controls.Add(this.progressBarCollage);
            this.splitContainer.Panel1MinSize = 100;
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.panel9);
            this.splitContainer.Panel2MinSize = 100;
            this.splitContainer.Size = new System.Drawing.Size(728, 734);
            this.splitContainer.SplitterDistance = 610;
            this.splitContainer.TabIndex = 137;
            this.splitContainer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            // 
            // previewControl
            // 
            this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.previewControl.EventsOnly = false;
            this.previewControl.Filter = null;
            this.previewControl.Location = new System.Drawing.Point(0, 25);
            this.previewControl.Name = "previewControl";
            this.previewControl.ShowToolbar = true;
            this.previewControl.Size = new System.Drawing.Size(728, 566);
            this.previewControl.TabIndex = 142;
            this.previewControl.SizeModeChanged += new System.EventHandler(this.previewControl_SizeModeChanged);
            // 
            // toolStripMain
            // 
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnOpen,
            this.btnOpenFolder,
            this.btnSave,
            this.toolStripSeparator21,
            this.btnPrint,
            this.btnPrintPreview,
            this.btnPageSetup,
            this.toolStripSeparator1,
            this.btnCopy,
            this.btnProperties,
            this.btnSound,
            this.btnFlash,
            this.toolStripSeparator5,
            this.btnActualSize,
            this.btnFitToWindow,
            this.btnClear,
            this.toolStripSeparator4,
            this.btnLanguage,
            this.toolStripSeparator2,
            this.btnAbout,
            this.btnEnterKey,
            this.btnOrder,
            this.toolStripSeparator3,
            this.btnHelp});
            this.toolStripMain.Location = new System.Drawing.Point(0, 0);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(728, 25);
            this.toolStripMain.TabIndex = 141;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // btnOpen
            // 
            this.btnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
            this.btnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(23, 22);
            this.btnOpen.ToolTipText = "Open image";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOpenFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenFolder.Image")));
            this.btnOpenFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new System.Drawing.Size(23, 22);
            this.btnOpenFolder.ToolTipText = "Open folder";
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // btnSave
            // 
            this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(23, 22);
            this.btnSave.ToolTipText = "Save Image";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(6, 25);
            // 
            // btnPrint
            // 
            this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(23, 22);
            this.btnPrint.ToolTipText = "Print Image";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnPrintPreview
            // 
            this.btnPrintPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrintPreview.Image = ((System.Drawing.Image)(resources.GetObject("btnPrintPreview.Image")));
            this.btnPrintPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrintPreview.Name = "btnPrintPreview";
            this.btnPrintPreview.Size = new System.Drawing.Size(23, 22);
            this.btnPrintPreview.ToolTipText = "Print Preview";
            this.btnPrintPreview.Click += new System.EventHandler(this.btnPrintPreview_Click);
            // 
            // btnPageSetup
            // 
            this.btnPageSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPageSetup.Image = ((System.Drawing.Image)(resources.GetObject("btnPageSetup.Image")));
            this.btnPageSetup.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPageSetup.Name = "btnPageSetup";
            this.btnPageSetup.Size = new System.Drawing.Size(23, 22);
            this.btnPageSetup.ToolTipText = "Page Setup";
            this.btnPageSetup.Click += new System.EventHandler(this.btnPageSetup_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnCopy
            // 
            this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCopy.Image = ((System.Drawing.Image)(resources.GetObject("btnCopy.Image")));
            this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(23, 22);
            this.btnCopy.ToolTipText = "Copy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnProperties
            // 
            this.btnProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnProperties.Image = ((System.Drawing.Image)(resources.GetObject("btnProperties.Image")));
            this.btnProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Size = new System.Drawing.Size(23, 22);
            this.btnProperties.ToolTipText = "Properties";
            this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
            // 
            // btnSound
            // 
            this.btnSound.Checked = true;
            this.btnSound.CheckOnClick = true;
            this.btnSound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnSound.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSound.Image = ((System.Drawing.Image)(resources.GetObject("btnSound.Image")));
            this.btnSound.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSound.Name = "btnSound";
            this.btnSound.Size = new System.Drawing.Size(23, 22);
            this.btnSound.ToolTipText = "Sound";
            // 
            // btnFlash
            // 
            this.btnFlash.CheckOnClick = true;
            this.btnFlash.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFlash.Image = ((System.Drawing.Image)(resources.GetObject("btnFlash.Image")));
            this.btnFlash.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFlash.Name = "btnFlash";
            this.btnFlash.Size = new System.Drawing.Size(23, 22);
            this.btnFlash.ToolTipText = "Flash Light";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // btnActualSize
            // 
            this.btnActualSize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnActualSize.Image = ((System.Drawing.Image)(resources.GetObject("btnActualSize.Image")));
            this.btnActualSize.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnActualSize.Name = "btnActualSize";
            this.btnActualSize.Size = new System.Drawing.Size(23, 22);
            this.btnActualSize.ToolTipText = "Split Window";
            this.btnActualSize.Click += new System.EventHandler(this.btnActualSize_Click);
            // 
            // btnFitToWindow
            // 
            this.btnFitToWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFitToWindow.Image = ((System.Drawing.Image)(resources.GetObject("btnFitToWindow.Image")));
            this.btnFitToWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFitToWindow.Name = "btnFitToWindow";
            this.btnFitToWindow.Size = new System.Drawing.Size(23, 22);
            this.btnFitToWindow.ToolTipText = "Navigate";
            this.btnFitToWindow.Click += new System.EventHandler(this.btnFitToWindow_Click);
            // 
            // btnClear
            // 
            this.btnClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(23, 22);
            this.btnClear.ToolTipText = "Remove all photos";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // btnLanguage
            // 
            this.btnLanguage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnLanguage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEnglish2,
            this.menuFrench2,
            this.menuGerman2,
            this.menuSpanish2,
            this.menuItalian2,
            this.menuPortuguese2,
            this.menuDutch2});
            this.btnLanguage.Image = ((System.Drawing.Image)(resources.GetObject("btnLanguage.Image")));
            this.btnLanguage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnLanguage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLanguage.Name = "btnLanguage";
            this.btnLanguage.Size = new System.Drawing.Size(29, 22);
            this.btnLanguage.Text = "Language";
            // 
            // menuEnglish2
            // 
            this.menuEnglish2.Image = ((System.Drawing.Image)(resources.GetObject("menuEnglish2.Image")));
            this.menuEnglish2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.menuEnglish2.Name = "menuEnglish2";
            this.menuEnglish2.Size = new System.Drawing.Size(128, 22);
            this.menuEnglish2.Text = "English";
            this.menuEnglish2.Click += new System.EventHandler(this.menuEnglish_Click);
            // 
            // menuFrench2
            // 
            this.menuFrench2.Image = ((System.Drawing.Image)(resources.GetObject("menuFrench2.Image")));
            this.menuFrench2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.menuFrench2.Name = "menuFrench2";
            this.menuFrench2.Size = new System.Drawing.Size(128, 22);
            this.menuFrench2.Text = "Français";
            this.menuFrench2.Click += new System.EventHandler(this.menuFrench_Click);
            // 
            // menuGerman2
            // 
            this.menuGerman2.Image = ((System.Drawing.Image)(resources.GetObject("menuGerman2.Image")));
            this.menuGerman2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.menuGerman2.Name = "menuGerman2";
            this.menuGerman2.Size = new System.Drawing.Size(128, 22);
            this.menuGerman2.Text = "Deutsch";
            this.menuGerman2.Click += new System.EventHandler(this.menuGerman_Click);
            // 
            // menuSpanish2
            // 
            this.menuSpanish2.Image = ((System.Drawing.Image)(resources.GetObject("menuSpanish2.Image")));
            this.menuSpanish2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.menuSpanish2.Name = "menuSpanish2";
            this.menuSpanish2.Size = new System.Drawing.Size(128, 22);
            this.menuSpanish2.Text = "Español";
            this.menuSpanish2.Click += new System.EventHandler(this.menuSpanish_Click);
            // 
            // menuItalian2
            // 
            this.menuItalian2.Image = ((System.Drawing.Image)(resources.GetObject("menuItalian2.Image")));
            this.menuItalian2.Name = "menuItalian2";
            this.menuItalian2.Size = new System.Drawing.Size(128, 22);
            this.menuItalian2.Text = "Italiano";
            this.menuItalian2.Click += new System.EventHandler(this.menuItalian_Click);
            // 
            // menuPortuguese2
            // 
            this.menuPortuguese2.Image = ((System.Drawing.Image)(resources.GetObject("menuPortuguese2.Image")));
            this.menuPortuguese2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.menuPortuguese2.Name = "menuPortuguese2";
            this.menuPortuguese2.Size = new System.Drawing.Size(128, 22);
            this.menuPortuguese2.Text = "Português";
            this.menuPortuguese2.Click += new System.EventHandler(this.menuPortuguese_Click);
            // 
            // menuDutch2
            // 
            this.menuDutch2.Image = ((System.Drawing.Image)(resources.GetObject("menuDutch2.Image")));
            this.menuDutch2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.menuDutch2.Name = "menuDutch2";
            this.menuDutch2.Size = new System.Drawing.Size(128, 22);
            this.menuDutch2.Text = "Nederlands";
            this.menuDutch2.Click += new System.EventHandler(this.menuDutch_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btnAbout
            // 
            this.btnAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
            this.btnAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(23, 22);
            this.btnAbout.ToolTipText = "About";
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // btnEnterKey
            // 
            this.btnEnterKey.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnEnterKey.Image = ((System.Drawing.Image)(resources.GetObject("btnEnterKey.Image")));
            this.btnEnterKey.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEnterKey.Name = "btnEnterKey";
            this.btnEnterKey.Size = new System.Drawing.Size(23, 22);
            this.btnEnterKey.ToolTipText = "Enter Key";
            this.btnEnterKey.Click += new System.EventHandler(this.btnEnterKey_Click);
            // 
            // btnOrder
            // 
            this.btnOrder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOrder.Image = ((System.Drawing.Image)(resources.GetObject("btnOrder.Image")));
            this.btnOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOrder.Name = "btnOrder";
            this.btnOrder.Size = new System.Drawing.Size(23, 22);
            this.btnOrder.ToolTipText = "Order";
            this.btnOrder.Click += new System.EventHandler(this.btnOrder_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // btnHelp
            // 
            this.btnHelp.ForeColor = System.Drawing.Color.Black;
            this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(48, 22);
            this.btnHelp.Text = "Help";
            this.btnHelp.ToolTipText = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // progressBarCollage
            // 
            this.progressBarCollage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBarCollage.Location = new System.Drawing.Point(0, 591);
            this.progressBarCollage.Name = "progressBarCollage";
            this.progressBarCollage.Size = new System.Drawing.Size(728, 19);
            this.progressBarCollage.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarCollage.TabIndex = 143;
            this.progressBarCollage.Visible = false;
            // 
            // panel9
            // 
            this.panel9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel9.Controls.Add(this.imagesControl);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel9.Location = new System.Drawing.Point(0, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(728, 120);
            this.panel9.TabIndex = 0;
            // 
            // imagesControl
            // 
            this.imagesControl.BackColor = System.Drawing.Color.Black;
            this.imagesControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.imagesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imagesControl.Location = new System.Drawing.Point(0, 0);
            this.imagesControl.Name = "imagesControl";
            this.imagesControl.Size = new System.Drawing.Size(724, 116);
            this.imagesControl.TabIndex = 136;
            this.imagesControl.Text = "imagesControl1";
            this.imagesControl.TakePicture += new System.EventHandler(this.control_TakePicture);
            this.imagesControl.IndexChanged += new System.EventHandler(this.imagesControl_IndexChanged);
            // 
            // printPreviewDialog
            // 
            this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
            this.printPreviewDialog.Enabled = true;
            this.printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog.Icon")));
            this.printPreviewDialog.Name = "printPreviewDialog1";
            this.printPreviewDialog.Visible = false;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.LightGray;
            this.panel8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(284, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(4, 734);
            this.panel8.TabIndex = 142;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // button5
            // 
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button5.Image = ((System.Drawing.Image)(resources.GetObject("button5.Image")));
            this.button5.Location = new System.Drawing.Point(248, 104);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(20, 20);
            this.button5.TabIndex = 132;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel1);
            this.ForeColor = System.Drawing.Color.White;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Pop Art Booth";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.control_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panelEffect.ResumeLayout(false);
            this.panelEffect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelPopArt.ResumeLayout(false);
            this.panelPopArt.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPrint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSave)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTakePicture)).EndInit();
            this.panelVideoBorder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.videoPanel)).EndInit();
            this.panel2.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
