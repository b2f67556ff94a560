/*
 * Runs a background loop that, about every 200 ms, takes the current camera frame, scales it to
 * 1280 pixels wide and runs a tree of HOG cascades on it. Each inside cascade searches only within
 * regions derived from its parent's hits. The results of every cascade in the tree are flattened
 * into one DetectorResult and handed to the detector under its DetectorResultMutex. FindHogCascade
 * also updates per-cascade state that other threads read (FindedMat, colors, extremum position,
 * find counters), each behind its own mutex. The constructor starts the loop, and RePlay stops it,
 * waits for it and starts a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenCVForUnity;
using UnityEngine.UI;
using Assets.Scenes.SignCheck.Scripts.BanknotesCascades;
using System.Threading;

namespace Assets.Scenes.SignCheck.Scripts.Cascades
{
    public class HogRunnable
    {
        /// <summary>
        /// Checked once per pass by the worker loop, so setting it to false ends the loop after the
        /// pass in progress, not at once.
        /// </summary>
        public Boolean IsPlay = true;

        /// <summary>
        /// Hog detector
        /// </summary>
        private HogDetector detector;
        /// <summary>
        /// Sign check object
        /// </summary>
        private SignCheck signCheck;
        /// <summary>
        /// The worker thread last started.
        /// </summary>
        private Thread thread;

        /// <summary>
        /// Initializes a new instance of the <see cref="Assets.Scenes.SignCheck.Scripts.Cascades.HogRunnable"/> class.
        /// </summary>
        /// <param name="detector">Detector.</param>
        /// <param name="signCheck">Sign check.</param>
        public HogRunnable(HogDetector detector, SignCheck signCheck)
        {
            // Both references are read by the worker thread on every pass, so they must be set
            // before the thread starts below.
            this.detector = detector;
            this.signCheck = signCheck;

            // The worker starts inside the constructor, so detection begins as soon as the object
            // exists and needs no separate start call.
            thread = new Thread(HogRunnableThread);
            thread.Start();
        }

        /// <summary>
        /// Replays the cascades detection runnable.
        /// </summary>
        public void RePlay()
        {
            // Ends the previous worker and waits for its pass, so two loops never run against the
            // same cascades.
            IsPlay = false;
            // Join blocks the caller for up to one full pass, the 200 ms sleep plus a detection,
            // until the old loop sees IsPlay false.
            thread.Join();
            // The flag must be true again before the new thread starts, or the new loop would exit
            // on its first check.
            IsPlay = true;

            thread = new Thread(HogRunnableThread);
            thread.Start();
        }

        /// <summary>
        /// Hog Runnable Thread
        /// </summary>
        private void HogRunnableThread()
        {
            // Each pass either clears the cascade tree or runs one full detection. It never does
            // both in the same pass.
            while (IsPlay)
            {
                // This throttles detection to at most about five passes a second, and it also sets
                // how long RePlay waits in Join.
                Thread.Sleep(200);

                //если позиция изменилась то придется чистить все каскады от предыдущих данных
                if (signCheck.CurrentBanknotePosition != detector.HogCascade.BanknotePosition)
                {
                    this.ClearCascade(detector.HogCascade);

                }
                else
                {
                    //get new frame
                    Mat matOriginalFrame = signCheck.GetMat();
                    // A missing frame skips the pass, and the loop tries again after the next
                    // sleep.
                    if (matOriginalFrame == null)
                    {
                        continue;
                    }

                    //resize mat to standart size
                    Mat matFrame = new Mat();
                    float origWidth = matOriginalFrame.width();
                    float origHeight = matOriginalFrame.height();
                    // Width is fixed at 1280 and height keeps the aspect ratio. For example, a
                    // 1920x1080 frame gives 1280 / 1920 * 1080 = 720, so 1280x720.
                    Size newSZ = new Size(1280, Convert.ToInt32(1280 / origWidth * origHeight));
                    Imgproc.resize(matOriginalFrame, matFrame, newSZ);
                    // Only the resized copy is used after this, so the original frame is disposed
                    // here.
                    matOriginalFrame.Dispose();

                    if (detector.HogCascade == null)
                    {
                        // Returning ends the worker thread itself, not just this pass. Detection
                        // resumes only through RePlay.
                        return;
                    }

                    //find objects
                    ClearCascade(detector.HogCascade);

                    // The root search covers the whole resized frame. A null preferred size skips
                    // the size filter for the root cascade only, because inside cascades pass
                    // their own.
                    StartHogDetect(detector.HogCascade, matFrame, new Rect(0, 0, matFrame.cols(), matFrame.rows()), null);

                    // The flattened result is built before the frame is disposed, but it holds
                    // only rectangles and weights, not pixel data.
                    DetectorResult finedResults = GetAllResultsForCascades(detector.HogCascade);
                    matFrame.Dispose();

                    // Readers of DetectorResult take the same mutex, so they see either the
                    // previous result or this one whole, never a half-written one.
                    detector.DetectorResultMutex.WaitOne();
                    detector.DetectorResult = finedResults;
                    detector.DetectorResultMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Clears the cascade and all it's inside cascades
        /// </summary>
        /// <param name="hogCascade">Hog cascade.</param>
        private void ClearCascade(SimpleCascade hogCascade)
        {
            // This resets the hit lists and extremum points of the cascade and, through recursion,
            // of every inside cascade. FindCount, NotFindCount, ExtremumPos and the colors are
            // left as they are.
            hogCascade.DetectorResults = new DetectorResult();

            // The extremum points are shared with other threads, so both are nulled under one lock
            // and no reader sees only one of them reset.
            hogCascade.ExtremumPosMutex.WaitOne();
            hogCascade.ExtremumStartPoint = null;
            hogCascade.ExtremumEndPoint = null;
            hogCascade.ExtremumPosMutex.ReleaseMutex();


            foreach (InsideCascade cascade in hogCascade.InsideCascades) {
                ClearCascade(cascade.Cascade);

            }
        }

        /// <summary>
        /// Gets the all results for all cascades
        /// </summary>
        /// <returns>The all results for cascades.</returns>
        /// <param name="hogCascade">Hog cascade.</param>
        private DetectorResult GetAllResultsForCascades(SimpleCascade hogCascade)
        {
            // This flattens the tree depth first: the cascade's own lists come first, then each
            // inside cascade's lists in InsideCascades order. The three lists grow together, so
            // entries from one cascade stay grouped.
            List<Rect> areaRects = new List<Rect>();
            List<Rect> rects = new List<Rect>();
            List<double> weights = new List<double>();

            // Only the root's results are null-checked here. Each child's results come from this
            // method's recursion, which always returns a new non-null DetectorResult.
            if (hogCascade.DetectorResults != null)
            {
                areaRects.AddRange(hogCascade.DetectorResults.AreaRects);
                rects.AddRange(hogCascade.DetectorResults.Rects);
                weights.AddRange(hogCascade.DetectorResults.Weights);
            }
            foreach (InsideCascade cascade in hogCascade.InsideCascades)
            {
                DetectorResult results = GetAllResultsForCascades(cascade.Cascade);
                areaRects.AddRange(results.AreaRects);
                rects.AddRange(results.Rects);
                weights.AddRange(results.Weights);
            }

            return new DetectorResult(areaRects, rects, weights);
        }

        /// <summary>
        /// Starts the hog detect.
        /// </summary>
        /// <param name="hogCascade">Hog cascade.</param>
        /// <param name="localRgbaMat">Local rgba mat.</param>
        /// <param name="preferedSize">Prefered size. will be used only for main cascade</param>
        /// <param name="fieldRect">Field rect.</param>
        private void StartHogDetect(HogCascade hogCascade, Mat localRgbaMat, Rect fieldRect, Size preferedSize)
        {
            // A null frame leaves DetectorResults untouched, so the previous pass's results stay
            // in place.
            if (localRgbaMat == null)
            {
                return;
            }

            //найдем прямоугольники соответствующие искомому объекту
            DetectorResult detectorReasults = FindHogCascade(hogCascade, localRgbaMat, fieldRect, preferedSize);
            //рекурсивные циклы запуска
            hogCascade.DetectorResults = detectorReasults;
            
            // Recursion stops at leaf cascades and at cascades with no hits. Their inside cascades
            // keep whatever ClearCascade left in them.
            if (hogCascade.InsideCascades == null || hogCascade.InsideCascades.Count == 0
                || detectorReasults == null || detectorReasults.Rects == null || detectorReasults.Rects.Count <= 0)
            {
                return;
            }
            else {
                // Every parent hit is paired with every inside cascade. Each recursive call
                // assigns that inside cascade's DetectorResults, so with several parent hits the
                // inside cascade keeps the result of the last hit.
                foreach (Rect findedRect in detectorReasults.Rects) {
                    foreach (InsideCascade insideCascade in hogCascade.InsideCascades) {

                        // Inside cascades that are not HOG cascades are skipped here. They are
                        // still cleared and still gathered by the other recursive methods.
                        if (insideCascade.Cascade == null || !(insideCascade.Cascade is HogCascade)) {
                            continue;
                        }

                        // The inside cascade's search region is its configured position in
                        // detector-window units, scaled to the size of this hit.
                        Rect findSecondRect = GetInsideFindRect(hogCascade, findedRect, insideCascade.CascadePosition);
                        StartHogDetect((HogCascade)insideCascade.Cascade, localRgbaMat, findSecondRect, insideCascade.PreferedSize);

                    }
                }
            }
        }

        /// <summary>
        /// Finds the prefered rect in cascade inside rect
        /// </summary>
        /// <returns>The inside rect.</returns>
        /// <param name="hogCascade">Hog cascade.</param>
        /// <param name="findedRect">Rect founded in cascade.</param>
        /// <param name="insideCascadePosition">Inside cascade position.</param>
        private Rect GetInsideFindRect(HogCascade hogCascade, Rect findedRect, Rect insideCascadePosition)
        {
            // Scale is the hit's width over the detector window width. For example, WinSize width
            // 64 and hit width 128 give scale 2, so an inside position (8,16,32,16) on a hit at
            // (100,50) maps to (116,82,64,32).
            double scale = findedRect.width / hogCascade.WinSize.width;
            int newX1 = Convert.ToInt32(findedRect.x + insideCascadePosition.x * scale);
            int newY1 = Convert.ToInt32(findedRect.y + insideCascadePosition.y * scale);
            int newWidth = Convert.ToInt32(insideCascadePosition.width * scale);
            int newHeight = Convert.ToInt32(insideCascadePosition.height * scale);

            // Negative origins are moved to zero without shrinking the width or height.
            if (newX1 < 0)
            {
                newX1 = 0;
            }
            if (newY1 < 0)
            {
                newY1 = 0;
            }
            // A region whose right edge would reach x 1279 does not get trimmed. It becomes a
            // full-width strip from x 0, 1278 wide.
            if (newX1 + newWidth >= 1279)
            {
                newX1 = 0;
                newWidth = 1278;
            }
            // Likewise, a region reaching y 718 becomes a band from y 0 that is 718 high.
            // FindHogCascade trims it again against the real frame size.
            if (newY1 + newHeight >= 718)
            {
                newY1 = 0;
                newHeight = 718;
            }

            return new Rect(newX1, newY1, newWidth, newHeight);
        }

        /// <summary>
        /// Finds the hog cascade on local rgba mat
        /// </summary>
        /// <param name="locRgbaMat">Local rgba mat.</param>
        private DetectorResult FindHogCascade(HogCascade hogCascade, Mat locRgbaMat, Rect fieldRect, Size preferedSize)
        {
            // The search region is clipped to the frame before the region view is made. For
            // example, x -10 with width 100 becomes x 0 with width 90.
            if (fieldRect.x < 0)
            {
                fieldRect.width += fieldRect.x;
                fieldRect.x = 0;
            }
            if (fieldRect.y < 0)
            {
                fieldRect.height += fieldRect.y;
                fieldRect.y = 0;
            }
            // The clipped region always stops one pixel short of the right and bottom edges. For
            // example, frame width 1280, x 1200 and width 100 give width 1280 - 1200 - 1 = 79.
            if (fieldRect.x + fieldRect.width > locRgbaMat.width() - 1)
            {
                fieldRect.width = locRgbaMat.width() - fieldRect.x - 1;
            }
            if (fieldRect.y + fieldRect.height > locRgbaMat.height() - 1)
            {
                fieldRect.height = locRgbaMat.height() - fieldRect.y - 1;
            }

            // This is a region view sharing the frame's pixels. The clone keeps an unblurred,
            // unscaled copy of the region for FindedMat.
            Mat fieldMat = new Mat(locRgbaMat, fieldRect);
            Mat originalMat = fieldMat.clone();

            //blur image into a copy: the view's pixels are the frame's, which later searches read
            if (hogCascade.BlurSize != null)
            {
                Mat blurredMat = new Mat();
                Imgproc.blur(fieldMat, blurredMat, hogCascade.BlurSize);
                fieldMat.Dispose();
                fieldMat = blurredMat;
            }

            //scale image from fieldRect (original image) to cascade scale size
            if (Math.Abs(hogCascade.Scale - 1) > 0.00001)
            {
                // Resizing in place gives fieldMat new storage of the scaled size, so the frame
                // itself is not written to even without blur. Hits come back in these scaled
                // coordinates.
                Imgproc.resize(fieldMat, fieldMat, new Size(0, 0), hogCascade.Scale, hogCascade.Scale, Imgproc.INTER_LINEAR);
            }

            //make hog detections
            Mat filteredMat = FilterColors.GetFilterMat(fieldMat, hogCascade.FilterColors, true);

            MatOfRect foundLocations = new MatOfRect();
            MatOfDouble weights = new MatOfDouble();

            if (hogCascade.HogDescriptor != null)
            {
                // The empty sizes select detectMultiScale's default window stride and padding.
                // Hit, HogScale, FinalThreshold and UseMeanshiftGrouping come from the cascade's
                // settings.
                hogCascade.HogDescriptor.detectMultiScale(filteredMat
                    , foundLocations
                    , weights
                    , hogCascade.Hit
                    , new Size()
                    , new Size()
                    , hogCascade.HogScale
                    , hogCascade.FinalThreshold
                    , hogCascade.UseMeanshiftGrouping
                );
            }

            List<Rect> locationsList = foundLocations.toList();
            // An empty weights matrix gives an empty list. Then both the size filter and the
            // top-weight filter below are skipped, and every location is kept.
            List<double> listWeights = weights.total() > 0 ? weights.toList() : new List<double>();
            foundLocations.Dispose();
            weights.Dispose();
            
            // Each location keeps its weight at the same index, so the two new lists stay aligned.
            if (listWeights.Count > 0 && preferedSize != null)
            {
                List<Rect> newLocationList = new List<Rect>();
                List<double> newListWeights = new List<double>();

                for (int i = 0; i < locationsList.Count; i++)
                {
                    Rect foundRect = locationsList[i];

                    //отсеим локальные прямоугольники не заходящие в размер
                    if (IsRectInPreferedSize(foundRect, filteredMat, preferedSize))
                    {
                        newLocationList.Add(foundRect);
                        newListWeights.Add(listWeights[i]);
                    }
                }

                locationsList.Clear();
                listWeights.Clear();
                locationsList = newLocationList;
                listWeights = newListWeights;
            }

            //filtering
            if (listWeights != null && listWeights.Count > 0)
            {
                // Only the single best hit survives. For example, weights [0.4, 0.9, 0.9] give max
                // 0.9. At i = 1 both lists shrink to one entry, the count drops to 1 and the loop
                // ends, so the first tied hit is kept.
                double maxWeight = listWeights.OrderByDescending(o => o).First();
                
                for (int i = 0; i < listWeights.Count; i++)
                {
                    if (Math.Abs(listWeights[i] - maxWeight) < 0.0001)
                    {

                        List<Rect> topRects = new List<Rect>();
                        topRects.Add(locationsList[i]);
                        locationsList = topRects;

                        List<double> topWeights = new List<double>();
                        topWeights.Add(listWeights[i]);
                        listWeights = topWeights;
                    }
                }
            }

            // This is a check on the bottom part of the sign. The best hit is mapped back to frame
            // coordinates, its bottom-part region is cut out, and the hit is dropped if the
            // vertical extremum found there is too far from the expected position.
            if (listWeights != null && listWeights.Count > 0 && hogCascade.PreferedSignBottomPartRect != null && hogCascade.PreferedSignBottomPartPosition != null)
            {
                Rect findedRect = locationsList[0];
                double findedWeight = listWeights[0];

                int x1 = Convert.ToInt32(findedRect.x / hogCascade.Scale + fieldRect.x);
                int y1 = Convert.ToInt32(findedRect.y / hogCascade.Scale + fieldRect.y);
                int width = Convert.ToInt32(findedRect.width / hogCascade.Scale);
                int height = Convert.ToInt32(findedRect.height / hogCascade.Scale);
                Rect rect = new Rect(x1, y1, width, height);

                Rect newrect = GetInsideFindRect(hogCascade, rect, hogCascade.PreferedSignBottomPartRect);

                Mat matExtremumResult = new Mat(locRgbaMat, newrect);
                double posF = ExtremumFinder.GetVerticalExtrPosFromTop(matExtremumResult, hogCascade.PreferedSignBottomPartRect.size());

                // The tolerance is 10% of the bottom-part height. For example, a height of 40
                // allows posF to differ from the preferred position by up to 4.
                if (Math.Abs(posF - hogCascade.PreferedSignBottomPartPosition.Value) > hogCascade.PreferedSignBottomPartRect.size().height * 0.1)
                {
                    locationsList.Clear();
                    listWeights.Clear();
                }
                matExtremumResult.Dispose();
            }

            //save finded cascade local rgba mat
            if (listWeights != null && listWeights.Count > 0) {
                // FindedMat is replaced and the old one disposed under its mutex, so readers
                // holding the mutex never see a disposed matrix.
                hogCascade.FindedMatMutex.WaitOne();
                // The hit is in scaled coordinates; originalMat is unscaled, and rounding may pass
                // its edge by a pixel.
                Rect scaledRect = locationsList[0];
                // The hit is divided by Scale to get back to originalMat's unscaled pixels. For
                // example, Scale 0.5 and hit x 30, width 64 give x 60 and width 128, and the width
                // is then capped at cols - 60.
                int unscaledX = Convert.ToInt32(scaledRect.x / hogCascade.Scale);
                int unscaledY = Convert.ToInt32(scaledRect.y / hogCascade.Scale);
                Mat locMat = new Mat(originalMat, new Rect(unscaledX, unscaledY,
                    Math.Min(Convert.ToInt32(scaledRect.width / hogCascade.Scale), originalMat.cols() - unscaledX),
                    Math.Min(Convert.ToInt32(scaledRect.height / hogCascade.Scale), originalMat.rows() - unscaledY)));

                if (hogCascade.FindedMat != null) {
                    hogCascade.FindedMat.Dispose();
                }

                hogCascade.FindedMat = locMat;
                hogCascade.FindedMatMutex.ReleaseMutex();
            }

            // The clone and the filtered image are released whether or not a hit was kept.
            // FindedMat holds its own view of the clone.
            originalMat.Dispose();
            filteredMat.Dispose();

            if (!fieldMat.IsDisposed) {
                fieldMat.Dispose();
            }

            //finded rectangles to static mat
            List<Rect> currentResultRects = new List<Rect>();
            List<Rect> currentResultAreaRects = new List<Rect>();
            // When weights came back, at most one hit remains here. Each hit is converted from
            // scaled region coordinates to frame coordinates by dividing by Scale and adding the
            // region's origin.
            foreach (Rect foundRect in locationsList)
            {
                int x1 = Convert.ToInt32(foundRect.x / hogCascade.Scale + fieldRect.x);
                int y1 = Convert.ToInt32(foundRect.y / hogCascade.Scale + fieldRect.y);
                int width = Convert.ToInt32(foundRect.width / hogCascade.Scale);
                int height = Convert.ToInt32(foundRect.height / hogCascade.Scale);
                Rect rect = new Rect(x1, y1, width, height);

                currentResultRects.Add(rect);

                //метод поиска номерка на рубле 200
                if (hogCascade.AveredgeColors != null && hogCascade.AveredgeColors.Count > 0 && hogCascade.IsComputeAveredgeColor && signCheck.AveredgeColorChangesCascade != null)
                {
                    //получим из кадра найденую область
                    Mat locMat = new Mat(locRgbaMat, rect);

                    //Получим результат поиска номерков и фона
                    List<Rect> numberRects = null;
                    List<Rect> bgRects = null;
                    Rub200NumbersFinderResult rub200NumbersFinderResult;
                    // The normal and reversed banknote orientations use different layouts for
                    // finding the number and background regions.
                    if (!hogCascade.IsReverseCascade) {
                        rub200NumbersFinderResult = Rub200NumbersFinder.GetNumbersRectsForNormalPosition(locMat);
                    } else {
                        rub200NumbersFinderResult = Rub200NumbersFinder.GetNumbersRectsForRevercePosition(locMat);
                    }

                    // A null finder result leaves both lists null, and the pass then counts as a
                    // miss in the else branch.
                    if (rub200NumbersFinderResult != null)
                    {
                        numberRects = rub200NumbersFinderResult.NumberRects;
                        bgRects = rub200NumbersFinderResult.BgRects;
                    }

                    locMat.Dispose();

                    //если есть найденные прямоугольники номерков то получим из них цвета
                    if (numberRects != null && bgRects != null)
                    {
                        // The background rects are offsets within the hit. Each is moved into
                        // frame coordinates and folded into one running color through
                        // GetAveredgeRgb.
                        RGB averegeColorRgbOfRectFond = null;
                        foreach (Rect bgRect in bgRects)
                        {
                            Rect realBgRect = new Rect();
                            realBgRect.x = rect.x + bgRect.x;
                            realBgRect.y = rect.y + bgRect.y;
                            realBgRect.width = bgRect.width;
                            realBgRect.height = bgRect.height;

                            RGB rgbBg = AveredgeColorFinder.FindAvColor(locRgbaMat, realBgRect, hogCascade);
                            if (averegeColorRgbOfRectFond == null)
                            {
                                averegeColorRgbOfRectFond = rgbBg;
                            }
                            else
                            {
                                RGB averegeRgbBG = SignCheckUtils.GetAveredgeRgb(averegeColorRgbOfRectFond, rgbBg);
                                averegeColorRgbOfRectFond.R = averegeRgbBG.R;
                                averegeColorRgbOfRectFond.G = averegeRgbBG.G;
                                averegeColorRgbOfRectFond.B = averegeRgbBG.B;
                            }
                        }

                        //исправим цвет
                        RGB rgbMod = null;
                        // For a reversed cascade, the background is compared with the normal
                        // cascade's background color, copied under that color's mutex. The
                        // coefficients from this comparison rescale both the background and the
                        // number colors below.
                        if (hogCascade.IsReverseCascade)
                        {
                            AveredgeColor normalCascadeColor = signCheck.AveredgeColorChangesCascade.NormalCascade.BgColor;
                            normalCascadeColor.AvColorMutex.WaitOne();
                            RGB normalBgRgb = normalCascadeColor.AvColor.Copy();
                            normalCascadeColor.AvColorMutex.ReleaseMutex();
                            rgbMod = LpyColors.GetRgCfs(normalBgRgb, averegeColorRgbOfRectFond);
                        }
                        if (rgbMod != null)
                        {
                            RGB rgbModed = LpyColors.GetScaledRgb(rgbMod, averegeColorRgbOfRectFond);

                            averegeColorRgbOfRectFond = rgbModed;
                        }

                        // The background color is replaced, not averaged with earlier passes, and
                        // it is written under its mutex for readers on other threads.
                        hogCascade.BgColor.AvColorMutex.WaitOne();
                        hogCascade.BgColor.AvColor = averegeColorRgbOfRectFond;
                        hogCascade.BgColor.AvColorMutex.ReleaseMutex();
                        
                        //найдем цвета номерков для всех прямоуголников
                        int index = 0;
                        List<RGB> rgbList = new List<RGB>();
                        // numberRects is indexed in AveredgeColors order, so the finder must
                        // return at least as many number rects as there are configured colors.
                        // Each one is also reported as an area rect.
                        foreach (AveredgeColor averegeColor in hogCascade.AveredgeColors)
                        {
                            Rect numberRect = numberRects[index];

                            Rect realNumberRect = new Rect();
                            realNumberRect.x = rect.x + numberRect.x;
                            realNumberRect.y = rect.y + numberRect.y;
                            realNumberRect.width = numberRect.width;
                            realNumberRect.height = numberRect.height;
                            currentResultAreaRects.Add(realNumberRect);

                            RGB rgb = AveredgeColorFinder.FindAvColor(locRgbaMat, realNumberRect, hogCascade);
                            rgbList.Add(rgb);
                            
                            index++;
                        }

                        // Only the first three number colors are compared. This needs three
                        // configured colors: the pairs are 0-1, 0-2 and 1-2, and each difference
                        // and saturation is truncated to an int.
                        List<int> saturationDiffs = new List<int>();
                        saturationDiffs.Add(Convert.ToInt32(signCheck.AveredgeColorChangesCascade.GetSaturationDifrence(rgbList[0], rgbList[1])));
                        saturationDiffs.Add(Convert.ToInt32(signCheck.AveredgeColorChangesCascade.GetSaturationDifrence(rgbList[0], rgbList[2])));
                        saturationDiffs.Add(Convert.ToInt32(signCheck.AveredgeColorChangesCascade.GetSaturationDifrence(rgbList[1], rgbList[2])));

                        List<int> saturations = new List<int>();
                        saturations.Add(Convert.ToInt32(signCheck.AveredgeColorChangesCascade.GetSaturationValue(rgbList[0])));
                        saturations.Add(Convert.ToInt32(signCheck.AveredgeColorChangesCascade.GetSaturationValue(rgbList[1])));
                        saturations.Add(Convert.ToInt32(signCheck.AveredgeColorChangesCascade.GetSaturationValue(rgbList[2])));
                        
                        index = 0;
                        // Each stored number color is blended with this pass's color, rescaled for
                        // reversed cascades. A null stored color is simply replaced, and the
                        // update is done under that color's mutex.
                        foreach (AveredgeColor averegeColor in hogCascade.AveredgeColors)
                        {
                            RGB rgb = rgbList[index];
                            if (rgbMod != null) {
                                rgb = LpyColors.GetScaledRgb(rgbMod, rgb);
                            }
                            
                            averegeColor.AvColorMutex.WaitOne();
                            RGB storedRgb = averegeColor.AvColor;
                            if (storedRgb != null) {
                                RGB averegeRgb = SignCheckUtils.GetAveredgeRgb(storedRgb, rgb);
                                rgb.R = averegeRgb.R;
                                rgb.G = averegeRgb.G;
                                rgb.B = averegeRgb.B;
                            }

                            averegeColor.AvColor = rgb;

                            averegeColor.AvColorMutex.ReleaseMutex();
                            index++;
                        }

                        // A hit counts as found only when both the largest pairwise saturation
                        // difference and the largest saturation reach their thresholds. A miss
                        // raises NotFindCount but leaves FindCount as it is.
                        if (saturationDiffs.Max() < (hogCascade.IsReverseCascade ? signCheck.AveredgeColorChangesCascade.ReverceNumbersDiference : signCheck.AveredgeColorChangesCascade.NormalNumbersDiference) || saturations.Max() < signCheck.AveredgeColorChangesCascade.PositiveColorSaturation)
                        {
                            hogCascade.FindCountMutex.WaitOne();
                            hogCascade.NotFindCount++;
                            hogCascade.FindCountMutex.ReleaseMutex();
                        }
                        else
                        {
                            hogCascade.FindCountMutex.WaitOne();
                            hogCascade.FindCount++;
                            hogCascade.NotFindCount = 0;
                            hogCascade.LastFindTime = DateTime.Now;
                            hogCascade.FindCountMutex.ReleaseMutex();
                        }
                    }
                    else
                    {
                        hogCascade.FindCountMutex.WaitOne();
                        hogCascade.NotFindCount++;
                        hogCascade.FindCountMutex.ReleaseMutex();
                    }
                }

                // This is the horizontal extremum check. A line position is searched inside the
                // hit's InsideRect region, and which scanner runs depends on whether the cascade
                // is for the front banknote position.
                if (hogCascade.InsideRect != null && hogCascade.IsComputeHorisontalExtremum && signCheck.ExtremumChangesCascade != null)
                {
                    Rect findSecondRect = GetInsideFindRect(hogCascade, rect, hogCascade.InsideRect);
                    currentResultAreaRects.Add(findSecondRect);

                    Mat matExtremumResult = new Mat(locRgbaMat, findSecondRect);
                    Mat matExtremumBgr = new Mat();
                    // The region view is converted into a separate BGR matrix, so disposing the
                    // view right after does not affect the scan.
                    Imgproc.cvtColor(matExtremumResult, matExtremumBgr, Imgproc.COLOR_RGB2BGR);

                    matExtremumResult.Dispose();
                    // The -100 start value and the test pos > 0 treat any non-positive result as
                    // no line found.
                    double pos = -100;
                    if (hogCascade.BanknotePosition == BanknotePositions.FrontBanknote)
                    {
                        pos = Rub2000Scanner.GetLineInNormalPosition(matExtremumBgr);
                    }
                    else
                    {
                        pos = Rub2000Scanner.GetLineInBottomPosition(matExtremumBgr);
                    }
                    matExtremumBgr.Dispose();


                    if (pos > 0)
                    {
                        // FindCount is locked before ExtremumPos here. Code taking both locks must
                        // keep this order.
                        hogCascade.FindCountMutex.WaitOne();
                        hogCascade.ExtremumPosMutex.WaitOne();

                        
                        // ExtremumPos starts at -100, so the first valid position goes to the else
                        // branch and is stored as it is.
                        if (hogCascade.ExtremumPos > 0)
                        {
                            // A jump over 0.15 restarts the streak with FindCount 1 and does not
                            // update LastFindTime. Otherwise the positions are averaged: for
                            // example, stored 0.40 and new 0.50 differ by 0.10 and give 0.45 with
                            // FindCount + 1.
                            if (Math.Abs(hogCascade.ExtremumPos - pos) > 0.15)
                            {
                                hogCascade.ExtremumPos = pos;

                                hogCascade.FindCount = 1;
                                hogCascade.NotFindCount = 0;
                            }
                            else
                            {
                                hogCascade.ExtremumPos = (hogCascade.ExtremumPos + pos) / 2;

                                hogCascade.FindCount++;
                                hogCascade.NotFindCount = 0;
                                hogCascade.LastFindTime = DateTime.Now;
                            }
                        }
                        else
                        {
                            hogCascade.FindCount++;
                            hogCascade.NotFindCount = 0;
                            hogCascade.LastFindTime = DateTime.Now;
                            hogCascade.ExtremumPos = pos;
                        }


                        hogCascade.ExtremumPosMutex.ReleaseMutex();
                        hogCascade.FindCountMutex.ReleaseMutex();
                    }
                    else
                    {
                        hogCascade.FindCountMutex.WaitOne();
                        hogCascade.NotFindCount++;
                        hogCascade.FindCountMutex.ReleaseMutex();
                    }
                }

                // A parent cascade counts every hit it reaches here as found. Whether its inside
                // cascades also found something is judged separately by IsFind.
                if (hogCascade.InsideCascades != null && hogCascade.InsideCascades.Count > 0)
                {
                    hogCascade.FindCountMutex.WaitOne();

                    hogCascade.FindCount++;
                    hogCascade.NotFindCount = 0;
                    hogCascade.LastFindTime = DateTime.Now;

                    hogCascade.FindCountMutex.ReleaseMutex();

                }
            }
            // The search region is always added as the last area rect, so a pass with no hits
            // still reports where it looked.
            currentResultAreaRects.Add(fieldRect);
            // Weights is given a new list, so the result does not share the list used in this
            // method.
            return new DetectorResult() { AreaRects = currentResultAreaRects, Rects = currentResultRects, Weights = listWeights.ToList() };
        }

        /// <summary>
        /// Determines whether rect is in prefered size
        /// </summary>
        /// <returns><c>true</c> if this instance is rect in prefered size the specified grayMat preferedSize; otherwise, <c>false</c>.</returns>
        /// <param name="rect">Rectangle.</param>
        /// <param name="grayMat">Source gray mat.</param>
        /// <param name="preferedSize">Prefered size.</param>
        private bool IsRectInPreferedSize(Rect rect, Mat grayMat, Size preferedSize)
        {
            // grayMat is the filtered, scaled image, so preferedSize holds fractions of that
            // image's width and height, not pixel sizes.
            double screenWidth = Convert.ToDouble(grayMat.width());
            double screenHeight = Convert.ToDouble(grayMat.height());

            //процент заполнения
            double delta = 0.25; //small value for good work

            double extWidth = rect.width / screenWidth;
            double extHeight = rect.height / screenHeight;
            
            // The fraction may be off by up to 25%. For example, width 640 and rect width 160 give
            // 0.25. With a preferred 0.2, the ratio is 1.25, so 0.25 is not over delta and the
            // rect passes.
            if (Math.Abs(extWidth / preferedSize.width - 1) > delta)
            {
                return false;
            }
            if (Math.Abs(extHeight / preferedSize.height - 1) > delta)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the averege value.
        /// </summary>
        /// <returns>The averege value.</returns>
        /// <param name="lastExtremumPos">Last extremum position.</param>
        /// <param name="newExtremumPos">New extremum position.</param>
        private int GetAveregeValue(int lastExtremumPos, int newExtremumPos)
        {
            // Negative values mean no position, so whichever side is valid is returned. When both
            // are negative, the new value is returned.
            if (lastExtremumPos < 0)
            {
                return newExtremumPos;
            }

            if (newExtremumPos < 0)
            {
                return lastExtremumPos;
            }

            // Convert.ToInt32 rounds halves to even. For example, 3 and 6 give 4.5, which becomes
            // 4.
            double averege = (lastExtremumPos + newExtremumPos) / 2.0;
            return Convert.ToInt32(averege);
        }
    }
}
