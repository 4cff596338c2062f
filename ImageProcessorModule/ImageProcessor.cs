/*
 * Loads a photo and finds faces with a Haar cascade on a copy at most 300 pixels wide. From the
 * faces it derives a face rectangle, and from that a crop rectangle sized by the stored zoom,
 * aspect-ratio and offset settings. GetProcessedImage builds a new image on every call, at full
 * size or on a preview at most 1000 pixels wide: repeated sharpening, crop, gamma and
 * brightness/contrast lookup tables, then optional downsizing. ProcessImage shows the editing
 * dialog when the mode and result call for it. It then overwrites the source file with the
 * full-size result and writes the original EXIF tags back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System.Windows.Forms;
using System.Drawing;
using Mars.Common.Processing;
using CoreSettings = Mars.inPhoto.Core.Properties.Settings;

namespace ImageProcessorModule
{
    public class ImageProcessor : IDisposable
    {
        /// <summary>
        /// Shared by every instance and read by FindFaces on each detection.
        /// </summary>
        public static FaceDetectorConfiguration GlobalFaceDetectionConf = new FaceDetectorConfiguration();

        /// <summary>
        /// Held in full-size image pixels; Initialize scales detector output up from the reduced
        /// copy.
        /// </summary>
        private Rectangle faceRectangle = Rectangle.Empty;
        public Rectangle DefaultFaceRectangle { get; set; }
        public bool SkipButtonEnabled { get; set; } // только для отображения

        private const int MaxImageWidth = 300;
        private const int MaxPreviewImageWidth = 1000;
        /// <summary>
        /// Tags are loaded only by the file-name constructor.
        /// </summary>
        private readonly ExifTagsContainer tagsContainer = new ExifTagsContainer();
        private Image<Bgr, Byte> realImage;
        /// <summary>
        /// Either a reduced copy or the very same object as realImage; Dispose relies on that
        /// distinction.
        /// </summary>
        private Image<Bgr, Byte> previewImage;
        /// <summary>
        /// Rebuilt from realImage or previewImage on every GetProcessedImage call, and disposed on
        /// the next call or in Dispose.
        /// </summary>
        private Image<Bgr, Byte> sharpenedImage;
        /// <summary>
        /// RawRectangles holds this same list, so the scaling loop in Initialize changes both.
        /// </summary>
        private List<Rectangle> faces;
        private readonly string imageName;
        /// <summary>
        /// Set by GetCropRectangle when the computed crop touches or crosses an image edge.
        /// </summary>
        private bool notFit = false;

        public ImageProcessor(string imageFileName)
        {
            CropRectangle = Rectangle.Empty;
            ProcessingResult = ImageProcessorResult.Save;
            Mode = ImageProcessorMode.Manual;
            imageName = imageFileName;

            // The bitmap is needed only while Initialize copies its pixels into realImage, so its
            // file is released before the tags are read.
            using (var bitmap = new Bitmap(imageFileName))
            {
                Initialize(bitmap);
            }

            PreserveTags();
        }

        public ImageProcessor(Bitmap image)
        {
            CropRectangle = Rectangle.Empty;
            ProcessingResult = ImageProcessorResult.Save;
            Mode = ImageProcessorMode.Manual;
            Initialize(image);
        }

        public ImageProcessor(Bitmap image, Rectangle defaultFaceRectangle)
        {
            CropRectangle = Rectangle.Empty;
            ProcessingResult = ImageProcessorResult.Save;
            Mode = ImageProcessorMode.Manual;
            // Assigned before Initialize because Initialize falls back to it when no face is
            // found.
            DefaultFaceRectangle = defaultFaceRectangle;
            Initialize(image);
        }

        private void Initialize(Bitmap image)
        {
            // LoadSettings later overwrites this with the stored gamma.
            Gamma = 1;

            realImage = new Image<Bgr, Byte>(image);
            Image<Bgr, Byte> calcImage = realImage.Clone();
            // оптимизация вычислений, при изменении изображения будет (возможно) потеряно лицо.
            bool correctCoordinates = false;
            float ratio;
            // Example: a 1200-pixel-wide photo gives ratio 0.25 and a 300-pixel-wide detection
            // copy. Narrower photos are searched at full size.
            if (realImage.Width > MaxImageWidth)
            {
                ratio = MaxImageWidth/ (float) realImage.Width;
                calcImage.Dispose();
                calcImage = realImage.Resize(ratio);
                correctCoordinates = true;
            }
            // жесткое сжатие для preview
            if (realImage.Width > MaxPreviewImageWidth)
            {
                // A 2000-pixel-wide photo gets a 1000-pixel preview at ratio 0.5.
                ratio = MaxPreviewImageWidth/(float) realImage.Width;
                previewImage = realImage.Resize(ratio);
            }
            else
            {
                // No copy is made here; the preview shares realImage's pixels and object.
                previewImage = realImage;
            }

            // получить все найденные лица; with "Find faces" off none is looked for, and the crop
            // starts from the rectangle used when no face is found.
            bool findFaces = CoreSettings.Default.EnableFaceDetection;
            // Detection runs on the reduced copy, so the rectangles come back in its coordinates.
            faces = findFaces ? FindFaces(calcImage) : new List<Rectangle>();
            // установить необработанные прямоугольники
            RawRectangles = faces;
            faceRectangle = Rectangle.Empty;
            // в методе FindFaces уже ограничено значение 
            if (faces.Count > 0)
            {
                // Picks the face whose top edge is highest. On a tie the earliest face in the list
                // wins, because the comparison is strict.
                int topFaceIndex = 0;
                for (int i = 0; i < faces.Count; i++)
                {
                    if (faces[i].Y < faces[topFaceIndex].Y)
                    {
                        topFaceIndex = i;
                    }
                }
                // Then descends to the innermost detection nested inside that face.
                faceRectangle = GetDeepestRectangle(faces.ToArray(), faces[topFaceIndex]);

                if (correctCoordinates)
                {
                    faceRectangle = TranslateRectangle(calcImage.Size, realImage.Size, faceRectangle);
                }
            } else if (findFaces)
            {
                // FaceNotFound is reported only when detection actually ran.
                ProcessingResult = ImageProcessorResult.FaceNotFound;
            }
            if (faceRectangle == Rectangle.Empty)
            {
                // если лицо не найдено или два лица рядом? то...
                if (DefaultFaceRectangle == Rectangle.Empty)
                {
                    // Fallback square centred in the photo. For 1000x800, inflating by -400 and
                    // -320 leaves 200x160 at (400,320), and copying the width into the height
                    // gives 200x200 at (400,320).
                    faceRectangle = new Rectangle(0, 0, realImage.Width, realImage.Height);
                    faceRectangle.Inflate(-(int)(realImage.Width/2.5f), -(int)(realImage.Height/2.5f));
                    faceRectangle.Height = faceRectangle.Width;
                }
                else
                {
                    faceRectangle = DefaultFaceRectangle;
                }
            }

            // Every stored face is scaled to full-image coordinates; without a reduction both
            // sizes match and the ratio is 1.
            for (int i = 0; i < faces.Count; i++) 
            {
                faces[i] = TranslateRectangle(calcImage.Size, realImage.Size, faces[i]);                
            }
            // calcImage is always its own clone or resize, so disposing it leaves realImage
            // intact.
            calcImage.Dispose();

            // Must come before GetCropRectangle, which reads the crop flag, zoom, ratios and
            // offsets loaded here.
            LoadSettings();

            CropRectangle = GetCropRectangle();
            // FaceNotFound takes precedence over FrameNotFit.
            if (NotFit && ProcessingResult != ImageProcessorResult.FaceNotFound)
            {
                ProcessingResult = ImageProcessorResult.FrameNotFit;
            }
        }

        private void PreserveTags()
        {
            tagsContainer.LoadTags(imageName);
        }

        private void RestoreTags()
        {
            tagsContainer.RestoreTags();
        }

        /// <summary>
        /// Recursive: for each other rectangle lying inside the current one, it continues inside
        /// that one. When several sit inside side by side, the last one in the list decides the
        /// result. Rectangles equal by value are skipped, which also keeps a rectangle from
        /// recursing into itself.
        /// </summary>
        private static Rectangle GetDeepestRectangle(IEnumerable<Rectangle> rects, Rectangle rectangle)
        {
            Rectangle result = rectangle;
            foreach (Rectangle rect in rects)
            {
                if (rect == rectangle) continue;
                if (rectangle.Contains(rect))
                {
                    result = GetDeepestRectangle(rects, rect);
                }
            }
            return result;
        }

        /// <summary>
        /// Флаг успешного завершения обработки
        /// </summary>
        public ImageProcessorResult ProcessingResult { get; set; }

        /// <summary>
        /// Конфигурационная переменная, показывающая возможность автоматического сохранения файлов.
        /// </summary>
        public ImageProcessorMode Mode { get; set; }

        /// <summary>
        /// Images returned by ProcessedImage and PreviewImage are new objects and are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            if (realImage != null) realImage.Dispose();
            if (sharpenedImage != null) sharpenedImage.Dispose();
            // The preview is a copy of its own only when the picture was reduced for it.
            if (previewImage != null && previewImage != realImage) previewImage.Dispose();
        }

        /// <summary>
        /// Превьюшка обрабатываемого файла
        /// </summary>
        public Image<Bgr, Byte> ProcessedImage
        {
            get
            {
                // Each read builds and returns a new full-size image, which the caller must
                // dispose.
                return GetProcessedImage(false);
            }
        }

        public Bitmap CloneProcessedImage()
        {
            // The processed image is disposed when this method returns, so its bitmap is cloned to
            // give the caller one that outlives it.
            using (Image<Bgr, Byte> image = ProcessedImage)
            {
                if(image == null)
                {
                    return null;
                }
                var bitmap = image.Bitmap;
                return bitmap == null ? null : (Bitmap)bitmap.Clone();
            }
        }

        public Image<Bgr, Byte> PreviewImage
        {
            get
            {
                // Same pipeline on the preview, with the crop scaled to preview coordinates and
                // ResultSize left unchanged.
                return GetProcessedImage(true);
            }
        }

        public Image<Bgr, Byte> RealImage
        {
            get
            {
                // Returned without copying; this processor disposes it in Dispose.
                return realImage;
            }
        }

        /// <summary>
        /// Область кадрирования
        /// </summary>
        public Rectangle CropRectangle { get; set; }

        /// <summary>
        /// Область выделения лица
        /// </summary>
        public Rectangle FaceRectangle
        {
            get
            {
                return faceRectangle; 
            }
            set
            {
                faceRectangle = value;
                // Setting the face rectangle recomputes the crop at once, which also refreshes
                // NotFit.
                CropRectangle = GetCropRectangle();
            }
        }

        /// <summary>
        /// Флаг указывается что текущая область не вписывается в изображение
        /// </summary>
        public bool NotFit
        {
            get { return notFit; }
        }


        public int Brightness { get; set; }

        public int Contrast { get; set; }

        /// <summary>
        /// Used as the root in GetLutForGamma; 1 means no gamma pass.
        /// </summary>
        public float Gamma { get; set; }

        /// <summary>
        /// Number of sharpening passes; zero or less means none.
        /// </summary>
        public int Sharpness { get; set; }

        /// <summary>
        /// Percent of face width added on every side of the face before the aspect adjustment.
        /// </summary>
        public int Zoom { get; set; }

        /// <summary>
        /// Shift of the crop as a percent of face height; HorizontalOffset does the same with face
        /// width.
        /// </summary>
        public int VerticalOffset { get; set; }

        public int HorizontalOffset { get; set; }

        /// <summary>
        /// Together with HeightRatio, sets the crop's width-to-height proportion.
        /// </summary>
        public int WidthRatio { get; set; }

        public int HeightRatio { get; set; }

        /// <summary>
        /// When false, GetCropRectangle returns the whole image.
        /// </summary>
        public bool ApplyCropRectangle { get; set; }

        public bool ResizingEnabled { get; set; }

        /// <summary>
        /// Target for downscaling; if empty, the first full-size result's size is stored here.
        /// </summary>
        public Size ResultSize { get; set; }

        public List<Rectangle> RawRectangles { get; set; }
        

        /// <summary>
        /// Stores the current adjustments as the values that every later instance loads in
        /// Initialize.
        /// </summary>
        public void SaveSettings()
        {
            Properties.Settings.Default.ApplyCropSettings = ApplyCropRectangle;          
            Properties.Settings.Default.Zoom = Zoom;            
            Properties.Settings.Default.VerticalOffset = VerticalOffset;            
            Properties.Settings.Default.HorizontalOffset = HorizontalOffset;            
            Properties.Settings.Default.WidthRatio = WidthRatio;            
            Properties.Settings.Default.HeightRatio = HeightRatio;            
            Properties.Settings.Default.Brightness = Brightness;            
            Properties.Settings.Default.Contrast = Contrast;            
            Properties.Settings.Default.Gamma = Gamma;            
            Properties.Settings.Default.Sharpness = Sharpness;            
            Properties.Settings.Default.ResultSize = ResultSize;            
            Properties.Settings.Default.ResizingEnabled = ResizingEnabled; 
            Properties.Settings.Default.Save();
        }

        public void ResetSettings()
        {
            // Reverts the stored settings to their defaults, saves them, and reloads them into
            // this instance's properties.
            Properties.Settings.Default.Reset();
            Properties.Settings.Default.Save();
            LoadSettings();
        }

        private void LoadSettings()
        {            
            ApplyCropRectangle = Properties.Settings.Default.ApplyCropSettings;            
            Zoom = Properties.Settings.Default.Zoom;            
            VerticalOffset = Properties.Settings.Default.VerticalOffset;            
            HorizontalOffset = Properties.Settings.Default.HorizontalOffset;            
            WidthRatio = Properties.Settings.Default.WidthRatio;            
            HeightRatio = Properties.Settings.Default.HeightRatio;            
            Brightness = Properties.Settings.Default.Brightness;            
            Contrast = Properties.Settings.Default.Contrast;            
            Gamma = Properties.Settings.Default.Gamma;            
            Sharpness = Properties.Settings.Default.Sharpness;             
            ResizingEnabled = Properties.Settings.Default.ResizingEnabled;             
            ResultSize = Properties.Settings.Default.ResultSize;
        }

        /// <summary>
        /// Возвращает результат обработки преобладнозя
        /// </summary>
        /// <returns></returns>
        private Image<Bgr, Byte> GetProcessedImage(bool preview)
        {
            // Order matters: sharpening starts from a fresh copy with no ROI, the crop then sets
            // an ROI, and Copy takes only that region. As a result, the lookup tables and resizing
            // act on the cropped pixels alone.
            ApplySharpness(preview);
            ApplyCrop(preview);
            byte[] lutForBrightnessAndContrast = GetLutForBrightnessAndContrast();
            byte[] lutForGamma = GetLutForGamma();
            Image<Bgr, Byte> result = sharpenedImage.Copy();
            using (Matrix<byte> lutm = new Matrix<byte>(lutForGamma))
            {
                // Gamma runs before brightness and contrast, and each table is skipped while its
                // settings are at their neutral values.
                if (Gamma != 1.0f)
                {
                    CvInvoke.cvLUT(result, result, lutm);
                }
            }
            using (Matrix<byte> lutm = new Matrix<byte>(lutForBrightnessAndContrast))
            {
                if (Brightness != 0 || Contrast != 0)
                {
                    CvInvoke.cvLUT(result, result, lutm);
                }
            }
            Image<Bgr, Byte> resized = ApplyResizing(result, preview);
            // A resized copy replaces the unresized one, which is released.
            if (resized != result) result.Dispose();
            return resized;
        }

        private byte[] GetLutForGamma()
        {
            byte[] lut = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                // Example with Gamma 2: input 64 gives 255 × (64/255)^0.5 + 0.5, about 128.25,
                // stored as 128. Values above 1 brighten midtones and values below 1 darken them.
                lut[i] = (byte)Math.Min(255, (int)(255.0 * Math.Pow(i / 255f, 1f / Gamma) + 0.5));
            }
            return lut;
        }

        private byte[] GetLutForBrightnessAndContrast()
        {
            byte[] lut = new byte[256];
            double slope;
            double offset;
            // Positive contrast steepens the line. With Contrast 50 and Brightness 0: inverse
            // 63.5, slope 255/128 ≈ 1.99, offset ≈ -126.5, so inputs 0–63 go to 0, 128 stays 128
            // and 192–255 go to 255.
            if (Contrast > 0)
            {
                var inverse = 127.0f * Contrast / 100;
                slope = 255.0 / (255.0 - (inverse * 2));
                offset = slope * (Brightness - inverse);
            }
            else
            {
                // Zero or negative contrast flattens the line. With Contrast -50 and Brightness 0:
                // inverse 64, slope 128/255, so 0 maps to 64 and 255 to 192.
                double inverse = -128.0f * Contrast / 100;
                slope = (256.0 - (inverse * 2)) / 255.0;
                offset = slope * Brightness + inverse;
            }
            for (int i = 0; i < 256; i++)
            {
                // Rounded, then clamped to 0–255, so out-of-range results saturate instead of
                // wrapping in the byte cast.
                int k = (int)Math.Round(slope * i + offset);
                k = Math.Max(0, k);
                k = Math.Min(255, k);
                lut[i] = (byte)k;
            }
            return lut;
        }

        private void ApplyCrop(bool preview)
        {
            if(CropRectangle != Rectangle.Empty)
            {
                Rectangle cropRect = CropRectangle;
                if (preview)
                {
                    // Example: a crop at (400,200) sized 600x800 on a 2000-wide photo with a
                    // 1000-wide preview becomes (200,100) sized 300x400.
                    cropRect = TranslateRectangle(realImage.Size, previewImage.Size, CropRectangle);
                }
                sharpenedImage.ROI = cropRect;
            } 
        }


        private void ApplySharpness(bool preview)
        {
            if (sharpenedImage != null)
            {
                sharpenedImage.Dispose();
            }
            // A fresh copy on each call keeps sharpening passes from piling up across calls.
            sharpenedImage = preview ? previewImage.Copy() : realImage.Copy();
            // The centre 1.48 minus eight neighbours at 0.06 sums to 1, so flat areas keep their
            // value while edges are boosted; each pass filters in place.
            ConvolutionKernelF kernel = new ConvolutionKernelF(
                                                new float[,] { 
                                                    { -0.06f, -0.06f, -0.06f },
                                                    { -0.06f, 1.48f, -0.06f },
                                                    { -0.06f, -0.06f, -0.06f } },
                                                new Point(1, 1)
                                                );

            for (int i = 0; i < Sharpness; i++)
            {
                CvInvoke.cvFilter2D(sharpenedImage, sharpenedImage, kernel, kernel.Center);
            }
            sharpenedImage.ROI = Rectangle.Empty;
        }

        private Image<Bgr, Byte> ApplyResizing(Image<Bgr, Byte> image, bool preview)
        {
            // The first full-size result fixes ResultSize to its own size, which SaveSettings
            // would then store.
            if (ResultSize.IsEmpty && !preview)
            {
                ResultSize = image.Size;
            }
            // The image is returned as is unless both sides exceed ResultSize. With an 800x600
            // target, 1000x500 stays because its height fits, while 1600x1200 is scaled.
            bool resizeToMaxSize = image.Size.Width <= ResultSize.Width || !(image.Size.Height > ResultSize.Height);
            if (ResultSize.IsEmpty || !ResizingEnabled || resizeToMaxSize)
            {
                return image;
            }
            else
            {
                Size resultSize = CalcResultSize(image.Size);
                return image.Resize(resultSize.Width, resultSize.Height);
            }
        }

        private Size CalcResultSize(Size size)
        {
            Size sz = Mars.Common.Tools.ResizingUtils.StretchTo(size, ResultSize).Size;
            // предохаранитель
            sz.Width = Math.Max(5, sz.Width);
            sz.Height = Math.Max(5, sz.Height);
            return sz;
        }

        private Rectangle GetCropRectangle()
        {
            // кадрировать или нет, неважно, вызывающая сторона устанавливат ResultSize.
            if (!ApplyCropRectangle)
            {
                return new Rectangle(new Point(0, 0), realImage.Size);
            }
            Point absoluteOffset = new Point(0, 0);
            Size imageSize = realImage.Size;
            var calcRect = (RectangleF)faceRectangle;
            notFit = false;

            // An empty face rectangle also yields the whole image.
            if (calcRect == RectangleF.Empty)
            {
                return new Rectangle(absoluteOffset, imageSize);
            }
            
            // calculate delta rectangle to satisfy user ratio
            // 1.(WidthRatio/HeightRatio) = Width*widthRatio/(Height*heightRatio)
            float widthRatio = WidthRatio / (float) HeightRatio;
            float heightRatio = HeightRatio / (float) WidthRatio;

            // Example: face 100x100 at (200,200), Zoom 50, ratio 3:4. Inflating by 50 per side
            // gives 200x200 at (150,150). inflateX is 0 because the two ratios multiply to 1.
            // inflateY is about 33.3, giving about 200x266.7 at (150,116.7), a 3:4 crop.
            float newEdge = faceRectangle.Width * (Zoom / 100f);
            calcRect.Inflate(newEdge, newEdge);
            float inflateX = (calcRect.Width * widthRatio * heightRatio - calcRect.Width) / 2f;
            float inflateY = (calcRect.Width * heightRatio - calcRect.Height) / 2f;
            calcRect.Inflate(inflateX, inflateY);

            // HorizontalOffset 10 on a 100-pixel-wide face moves the crop 10 pixels right.
            float shiftX = faceRectangle.Width / 100f * HorizontalOffset;
            float shiftY = faceRectangle.Height / 100f * VerticalOffset;
            calcRect.Offset(shiftX, shiftY);

            calcRect = Rectangle.Round(calcRect);
            // Touching an edge already counts as not fitting, since the comparisons include
            // equality. NotFit is recorded before the clamping below pulls the rectangle inside.
            if (calcRect.Y <= absoluteOffset.Y ||
                calcRect.X <= absoluteOffset.X ||
                calcRect.Right >= absoluteOffset.X + imageSize.Width ||
                calcRect.Bottom >= absoluteOffset.Y + imageSize.Height)
            {
                notFit = true;
            }

            // ограничить картинку в пределах фотки
            if (calcRect.Height > imageSize.Height)
            {
                // Too tall: height is cut to the image height and width to height divided by
                // heightRatio, keeping the proportion and shrinking about the centre.
                float fitEdge = imageSize.Height / heightRatio;
                calcRect.Inflate(-(calcRect.Width - fitEdge) / 2, -(calcRect.Height - imageSize.Height) / 2.0f);
            }
            if (calcRect.Width > imageSize.Width)
            {
                // Too wide: the same treatment applied to the width.
                float fitEdge = imageSize.Width / widthRatio;
                calcRect.Inflate(-(calcRect.Width - imageSize.Width) / 2.0f, -(calcRect.Height - fitEdge) / 2);
            }
            // Overhang past the right and bottom edges, measured before any shift; a negative
            // value means inside.
            float offsetX = (calcRect.Right - (absoluteOffset.X + imageSize.Width));
            float offsetY = (calcRect.Bottom - (absoluteOffset.Y + imageSize.Height));
            // отрицательные значения не интересуют
            if (offsetX < 0) offsetX = 0;
            if (offsetY < 0) offsetY = 0;
            // сначала сдвинуть к началу кординат
            float calcShiftX = absoluteOffset.X - calcRect.X;
            float calcShiftY = absoluteOffset.Y - calcRect.Y;
            if (calcShiftX < 0) calcShiftX = 0;
            if (calcShiftY < 0) calcShiftY = 0;
            // First pushed right or down by however far it sticks out past the left or top, then
            // pulled back by the right or bottom overhang. For example, X = -20 moves to 0, and a
            // right edge 30 past the image moves 30 left.
            calcRect.Offset(calcShiftX, calcShiftY);
            // а затем перенести обратно изображение
            calcRect.Offset(-offsetX, -offsetY);

            return Rectangle.Round(calcRect);
        }

        /// <summary>
        /// Выполняет поиск лиц на изображении.
        /// </summary>
        /// <returns>
        /// Все найденные лица (используется первое)
        /// </returns>
        private static List<Rectangle> FindFaces(Image<Bgr, Byte> image)
        {
            string appBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // The cascade file comes from the shared configuration, or else from
            // FaceDetectData.xml in the application base directory. It is loaded anew on every
            // call.
            string xmlFile = GlobalFaceDetectionConf.XmlFilePath ?? Path.Combine(appBase, "FaceDetectData.xml");
            // Minimum face size is a fraction of image height: the default 0.2 on a 400-pixel-high
            // detection copy gives an 80x80 minimum.
            int newFaceSize = (int)(image.Height*GlobalFaceDetectionConf.MinSize);

            using HaarCascade haar = new HaarCascade(xmlFile);
            MCvAvgComp[][] facesDetected = image.DetectHaarCascade(
                haar,
                GlobalFaceDetectionConf.ScaleFactor,
                GlobalFaceDetectionConf.MinNeighbors,
                HAAR_DETECTION_TYPE.DO_CANNY_PRUNING,
                new Size(newFaceSize, newFaceSize)
                );

            List<Rectangle> faces = new List<Rectangle>();
            // Only the first channel's detections are kept; an empty result array gives an empty
            // list.
            if (facesDetected.Length > 0)
            {
                faces.AddRange(facesDetected[0].Select(f => f.rect));
            }
            return faces;
        }

        public static Rectangle TranslateRectangle(Size srcSize, Size destSize, Rectangle rectangle)
        {
            // Scales position and size on each axis by destination over source size, then rounds.
            // From 300x400 to 1200x1600, (10,20) sized 30x30 becomes (40,80) sized 120x120.
            RectangleF result = rectangle;
            float widthRatio = (float)destSize.Width / srcSize.Width;
            float heightRatio = (float)destSize.Height / srcSize.Height;

            result.Width = result.Width * widthRatio;
            result.Height = result.Height * heightRatio;

            result.X = result.X * widthRatio;
            result.Y = result.Y * heightRatio;
            return Rectangle.Round(result);
        }

        /// <summary>
        /// Метод должен вызваться после установки всех необходимых параметров.
        /// </summary>
        public virtual void ProcessImage()
        {
			// The dialog opens in Manual and Configuration modes, and in SemiAuto only after a
			// failed detection or a crop that did not fit; other modes save without it.
			if (Mode == ImageProcessorMode.Manual || Mode == ImageProcessorMode.Configuration || ((ProcessingResult == ImageProcessorResult.FaceNotFound || ProcessingResult == ImageProcessorResult.FrameNotFit) && Mode == ImageProcessorMode.SemiAuto))
			{
				ImageProcessorForm imgProcessorForm = new ImageProcessorForm(this);
				imgProcessorForm.SkipButtonEnabled = SkipButtonEnabled;
                try
                {
                    if (SetAsDefaultPressed != null)
                    {
                        // The static handlers present at this moment are attached to the form's
                        // event.
                        imgProcessorForm.SetAsDefaultPressed += SetAsDefaultPressed;
                    }
                    imgProcessorForm.ShowDialog();
                }
                finally
                {
                    imgProcessorForm.Dispose();
                }

				// Configuration mode only edits settings through the dialog and never writes a
				// file.
				if (Mode == ImageProcessorMode.Configuration)
				{
				    return;
				}					
			}

            // The source file is deleted and rewritten with the full-size processed image.
            // RestoreTags then reopens it to put the original EXIF tags back.
            File.Delete(imageName);
            using (Image<Bgr, Byte> processed = ProcessedImage)
            using (Bitmap bm = new Bitmap(processed.Bitmap))
            {
                bm.Save(imageName);
            }
            RestoreTags();
        }

        /// <summary>
        /// Public and static: its handlers apply to every processor whose dialog opens while they
        /// are attached.
        /// </summary>
        public static EventHandler<ImageProcessorEventArgs> SetAsDefaultPressed;

        public static ImageProcessorResult InstantProcessImage(string fileName, ImageProcessorMode processorMode, bool enableSkipButton)
        {
            using (ImageProcessor processor = new ImageProcessor(fileName))
            {
                processor.Mode = processorMode;
                processor.SkipButtonEnabled = enableSkipButton;
                // The handler is removed again, so a press saves once however many files came before.
                EventHandler<ImageProcessorEventArgs> saveSettings = (s, e) => e.ImageProcessor.SaveSettings();
                SetAsDefaultPressed += saveSettings;
                try
                {
                    processor.ProcessImage();
                }
                finally
                {
                    SetAsDefaultPressed -= saveSettings;
                }
                // ProcessingResult as it stands after construction and ProcessImage.
                return processor.ProcessingResult;
            }
        }

        public static void Configure()
        {
            // Opens the dialog on the embedded test image in Configuration mode, so settings can
            // be adjusted without touching any file.
            using (var stream = new MemoryStream(Properties.Resources.TestImage))
            using (var testBitmap = (Bitmap)Image.FromStream(stream))
            using (ImageProcessor processor = new ImageProcessor(testBitmap))
            {
                // установка конфигурационного режима - установка переменной Mode
                processor.Mode = ImageProcessorMode.Configuration;
                processor.ProcessImage();
            }
        }
    }

    /// <summary>
    /// Класс используемый для настройки детектора лица.
    /// </summary>
    public class FaceDetectorConfiguration
    {
        // путь к xml файлу, с данными о расположении лица
		private string xmlFilePath;

        // принимает значение из диапазона [1:1.5], чем выше этот показатель тем быстрее проходит распознавание лиц, но тем выше вероятность того, что мы пропустим лица.
        //    Обычно устанавливается 1.1.
        private double scaleFactor;

        // минимальное возможное количество соседей для каждого квадрата шаблона, иначе он работает медленнее.
        private int minNeighbors;

        // минимальный рассматриваемый размер лица (в сноске документации показано соотношение ширины лица к ширине изображения)
        private double minSize; // то есть по ширине face width = image width*(minSize/100) 

        public string XmlFilePath
        {
            get
            {
                // Each accessor takes the instance lock for just its own field.
                lock (this)
                {
                    return xmlFilePath;
                }
            }
            set
            {
                lock (this)
                {
                    xmlFilePath = value;
                }
            }
        }

        public double ScaleFactor
        {
            get
            {
                lock (this)
                {
                    return scaleFactor;
                }
            }
            set
            {
                lock (this)
                {
                    scaleFactor = value;
                }
            }
        }

        public int MinNeighbors
        {
            get
            {
                lock (this)
                {
                    return minNeighbors;
                }
            }
            set
            {
                lock (this)
                {
                    minNeighbors = value;
                }
            }
        }

        public double MinSize
        {
            get
            {
                lock (this)
                {
                    return minSize;
                }
            }
            set
            {
                lock (this)
                {
                    minSize = value;
                }
            }
        }

        public FaceDetectorConfiguration()
        {
            // Scale step 1.1, at least one neighbour, and a minimum face of 0.2 of detection-image
            // height. XmlFilePath stays null, so FindFaces uses its default file.
            scaleFactor = 1.1;
            minNeighbors = 1;
            minSize = 0.2;
        }
    }

    public class ImageProcessorEventArgs : EventArgs
    {
        public ImageProcessor ImageProcessor { get; private set; }

        public ImageProcessorEventArgs(ImageProcessor imageProcessor)
        {
            // Carries the processor so a handler can act on it, as InstantProcessImage's handler
            // does by calling SaveSettings.
            ImageProcessor = imageProcessor;
        } 
    }
}
