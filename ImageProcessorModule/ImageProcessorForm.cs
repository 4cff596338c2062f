/*
 * Lets a user adjust an ImageProcessor's face rectangle and settings while watching the processed
 * preview, then records how the dialog was closed in the processor's ProcessingResult. The
 * constructor scales the processor's RealImage once to fit the photo box and builds an editor row
 * for each numeric setting, each bound to its processor property through a setter. Every editor
 * and check box goes through Changed, and every mouse move while dragging sets FaceRectangle, so
 * the preview and the painted rectangles stay in step with the processor. The last closed position
 * is kept in a static field shared by all instances, and applied when the next dialog loads.
 */
namespace ImageProcessorModule
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The crop dialog: the photo with the face rectangle (drag it to move, drag its lower right
    /// corner to size it) and the crop frame, the processed result beside it, and the processor's
    /// settings. OK keeps the result, Skip and Cancel say so in the processor's result, and "Set
    /// as default" hands the processor to SetAsDefaultPressed. The dialog opens where it was last
    /// closed.
    /// </summary>
    public class ImageProcessorForm : Form
    {
        /// <summary>
        /// Size of the corner handle in screen pixels: it is painted as an 8 by 8 square centred on
        /// the face's lower right corner, and StartDrag accepts presses in a 16 by 16 area around
        /// that corner.
        /// </summary>
        private const int Grip = 8;
        /// <summary>
        /// Null until a dialog has closed, and again after ResetStartPosition; while set, OnLoad
        /// places every new dialog there.
        /// </summary>
        private static Point? startPosition;

        private readonly ImageProcessor processor;
        private readonly PictureBox photo = new PictureBox { Location = new Point(8, 8), Size = new Size(480, 560), BackColor = Color.Black };
        private readonly PictureBox result = new PictureBox { Location = new Point(500, 8), Size = new Size(180, 230), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
        private readonly Button btnSkip = new Button { Text = "Skip", DialogResult = DialogResult.Ignore };
        /// <summary>
        /// The real image scaled once by scale in the constructor; PaintPhoto draws it on every
        /// repaint and Dispose releases it.
        /// </summary>
        private readonly Bitmap shownPhoto;
        /// <summary>
        /// Image pixels times scale gives screen pixels; the smaller ratio keeps the whole photo
        /// inside 480 by 560, e.g. 960 by 1120 gives min(0.5, 0.5) = 0.5, and a small 240 by 280
        /// photo gives 2.
        /// </summary>
        private readonly float scale;
        /// <summary>
        /// Mouse position and face rectangle at the press; Drag always offsets from these, so
        /// rounding errors do not build up over many moves.
        /// </summary>
        private Point dragStart;
        private Rectangle dragFace;
        /// <summary>
        /// True when the press landed on the corner handle, so the drag resizes instead of moving;
        /// only read while dragging is true.
        /// </summary>
        private bool sizing;
        private bool dragging;

        public ImageProcessorForm(ImageProcessor processor)
        {
            this.processor = processor;
            Text = "Image processing";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(880, 576);
            StartPosition = FormStartPosition.CenterScreen;

            var real = processor.RealImage;
            scale = Math.Min(photo.Width / (float)real.Width, photo.Height / (float)real.Height);
            // The Bitmap taken from RealImage is disposed as soon as the scaled copy exists.
            using (var full = real.Bitmap)
            {
                // Each side is kept at least 1 pixel because a Bitmap cannot have a zero side,
                // e.g. a 10000 by 2 photo at scale 0.048 would truncate to a height of 0.
                shownPhoto = new Bitmap(full, Math.Max(1, (int)(real.Width * scale)), Math.Max(1, (int)(real.Height * scale)));
            }
            photo.Paint += PaintPhoto;
            photo.MouseDown += StartDrag;
            photo.MouseMove += Drag;
            // Ends a move or resize; sizing keeps its value but is ignored until the next press
            // sets it again.
            photo.MouseUp += (s, e) => dragging = false;
            Controls.Add(photo);
            Controls.Add(result);

            // Top of the next settings row; AddNumber moves it down 26 pixels per row, so the
            // eleven rows start at 246, 272 and so on.
            var y = 246;
            AddNumber("Zoom, %", processor.Zoom, -50, 300, v => processor.Zoom = v, ref y);
            AddNumber("Vertical offset, %", processor.VerticalOffset, -100, 100, v => processor.VerticalOffset = v, ref y);
            AddNumber("Horizontal offset, %", processor.HorizontalOffset, -100, 100, v => processor.HorizontalOffset = v, ref y);
            AddNumber("Width ratio", processor.WidthRatio, 1, 1000, v => processor.WidthRatio = v, ref y);
            AddNumber("Height ratio", processor.HeightRatio, 1, 1000, v => processor.HeightRatio = v, ref y);
            AddNumber("Brightness", processor.Brightness, -100, 100, v => processor.Brightness = v, ref y);
            AddNumber("Contrast", processor.Contrast, -100, 100, v => processor.Contrast = v, ref y);
            // Gamma is a float edited as a whole percentage: 1.0 shows as 100 and 2.345 rounds to
            // 235, and the setter divides by 100 again, giving steps of 0.01 between 0.1 and 5.
            AddNumber("Gamma, %", (int)Math.Round(processor.Gamma * 100), 10, 500, v => processor.Gamma = v / 100f, ref y);
            AddNumber("Sharpness", processor.Sharpness, 0, 10, v => processor.Sharpness = v, ref y);
            // Each size editor reads the other side from the processor when it fires, so editing
            // width keeps the current height and the reverse.
            AddNumber("Result width", processor.ResultSize.Width, 0, 10000, v => processor.ResultSize = new Size(v, processor.ResultSize.Height), ref y);
            AddNumber("Result height", processor.ResultSize.Height, 0, 10000, v => processor.ResultSize = new Size(processor.ResultSize.Width, v), ref y);
            var resize = new CheckBox { Text = "Resize the result", Checked = processor.ResizingEnabled, Location = new Point(690, 8), AutoSize = true };
            // Check boxes go through Changed as the numeric editors do, so the preview updates on
            // every toggle.
            resize.CheckedChanged += (s, e) => Changed(() => processor.ResizingEnabled = resize.Checked);
            var crop = new CheckBox { Text = "Crop around the face", Checked = processor.ApplyCropRectangle, Location = new Point(690, 32), AutoSize = true };
            crop.CheckedChanged += (s, e) => Changed(() => processor.ApplyCropRectangle = crop.Checked);
            Controls.Add(resize);
            Controls.Add(crop);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var setAsDefault = new Button { Text = "Set as default", Width = 100 };
            setAsDefault.Click += (s, e) => SetAsDefaultPressed(this, new ImageProcessorEventArgs(processor));
            var x = 690;
            // OK, Skip and Cancel sit left to right at x 690, 752 and 814, each 58 wide; their
            // DialogResult values close the modal dialog and reach OnFormClosed.
            foreach (var button in new[] { ok, btnSkip, cancel })
            {
                button.Location = new Point(x, 540);
                Controls.Add(button);
                x += 62;
                button.Width = 58;
            }
            setAsDefault.Location = new Point(690, 506);
            Controls.Add(setAsDefault);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            // Skip stays hidden unless SkipButtonEnabled is set after construction, as an object
            // initializer does.
            btnSkip.Visible = false;
            // The first preview is built before the dialog is shown.
            ShowResult();
        }

        public bool SkipButtonEnabled
        {
            get => btnSkip.Visible;
            set => btnSkip.Visible = value;
        }

        /// <summary>
        /// Starts with an empty handler so the Set as default click can raise it with no subscriber
        /// attached.
        /// </summary>
        public event EventHandler<ImageProcessorEventArgs> SetAsDefaultPressed = (s, e) => { };

        /// <summary>
        /// The next dialog opens in the middle of the screen again.
        /// </summary>
        public static void ResetStartPosition()
        {
            startPosition = null;
        }

        protected override void OnLoad(EventArgs e)
        {
            // StartPosition must be Manual for Location to take effect, and both are set before
            // the base load places the form.
            if (startPosition.HasValue)
            {
                StartPosition = FormStartPosition.Manual;
                Location = startPosition.Value;
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Saved for the next dialog however this one closed.
            startPosition = Location;
            // OK saves, Skip's Ignore skips, and any other result, including Cancel or closing the
            // window, counts as Cancel.
            switch (DialogResult)
            {
                case DialogResult.OK:
                    processor.ProcessingResult = ImageProcessorResult.Save;
                    break;
                case DialogResult.Ignore:
                    processor.ProcessingResult = ImageProcessorResult.Skip;
                    break;
                default:
                    processor.ProcessingResult = ImageProcessorResult.Cancel;
                    break;
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The scaled photo and the last preview belong to the form; the photo box has no
                // Image of its own, as the photo is drawn in PaintPhoto.
                shownPhoto.Dispose();
                result.Image?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void AddNumber(string caption, int value, int min, int max, Action<int> set, ref int y)
        {
            var label = new Label { Text = caption, Location = new Point(500, y + 3), AutoSize = true };
            // Value is clamped because NumericUpDown rejects values outside its range, e.g. a Zoom
            // of 400 shows as 300; the handler is attached afterwards, so the clamped value
            // reaches the processor only when the user edits it.
            var number = new NumericUpDown { Minimum = min, Maximum = max, Value = Math.Max(min, Math.Min(max, value)), Location = new Point(620, y), Width = 60 };
            number.ValueChanged += (s, e) => Changed(() => set((int)number.Value));
            Controls.Add(label);
            Controls.Add(number);
            y += 26;
        }

        /// <summary>
        /// A setting changed: the crop is computed again from the face, and the result shown.
        /// </summary>
        private void Changed(Action change)
        {
            // The change runs first, so the recomputation below already sees the new value.
            change();
            processor.FaceRectangle = processor.FaceRectangle;
            ShowResult();
        }

        private void ShowResult()
        {
            // The previous preview is disposed only after the new one is set, so the box never
            // holds a disposed image.
            var old = result.Image;
            using (var preview = processor.PreviewImage)
            {
                result.Image = preview.Bitmap;
            }
            old?.Dispose();
            // Repaints the photo so the face and crop rectangles follow the change.
            photo.Invalidate();
        }

        /// <summary>
        /// Maps an image rectangle to screen pixels and rounds, e.g. (100, 200, 300, 400) at scale
        /// 0.5 becomes (50, 100, 150, 200).
        /// </summary>
        private Rectangle Shown(Rectangle rectangle) =>
            Rectangle.Round(new RectangleF(rectangle.X * scale, rectangle.Y * scale, rectangle.Width * scale, rectangle.Height * scale));

        private void PaintPhoto(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(shownPhoto, 0, 0, shownPhoto.Width, shownPhoto.Height);
            using (var facePen = new Pen(Color.Lime, 2))
            using (var cropPen = new Pen(Color.Red, 2) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
            {
                var face = Shown(processor.FaceRectangle);
                e.Graphics.DrawRectangle(facePen, face);
                // Handle centred on the corner: Grip / 2 = 4, so the square spans 4 pixels either
                // side of it.
                e.Graphics.FillRectangle(Brushes.Lime, face.Right - Grip / 2, face.Bottom - Grip / 2, Grip, Grip);
                e.Graphics.DrawRectangle(cropPen, Shown(processor.CropRectangle));
            }
        }

        private void StartDrag(object sender, MouseEventArgs e)
        {
            var face = Shown(processor.FaceRectangle);
            // The handle is tested before the face, so a press on the corner resizes even where it
            // also lies inside the face.
            var corner = new Rectangle(face.Right - Grip, face.Bottom - Grip, Grip * 2, Grip * 2);
            sizing = corner.Contains(e.Location);
            dragging = sizing || face.Contains(e.Location);
            dragStart = e.Location;
            dragFace = processor.FaceRectangle;
        }

        private void Drag(object sender, MouseEventArgs e)
        {
            if (!dragging) return;
            // Screen movement is turned back into image pixels and truncated toward zero, e.g. 7
            // pixels at scale 0.5 gives 14.
            var dx = (int)((e.X - dragStart.X) / scale);
            var dy = (int)((e.Y - dragStart.Y) / scale);
            var face = dragFace;
            if (sizing)
            {
                // Width and height never go below 4 image pixels while resizing.
                face.Width = Math.Max(4, face.Width + dx);
                face.Height = Math.Max(4, face.Height + dy);
            }
            else
            {
                face.Offset(dx, dy);
            }
            // Every mouse move updates the processor and rebuilds the preview, so the result
            // follows the drag live.
            processor.FaceRectangle = face;
            ShowResult();
        }
    }
}
