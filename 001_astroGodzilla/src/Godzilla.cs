/*
 * Runs an unattended imaging session as a stage machine that a one-second Windows Forms timer
 * drives. Start checks the devices, cools the camera, unparks the mount, enables tracking and
 * starts the timer. Each tick performs one step for the current `stage`. A night's work runs in
 * this order: pick a target and task, optionally slew to a focus star and plate-solve it, focus,
 * slew to the target, plate-solve it again, start PHD guiding, then expose the task's frames.
 * Plate solving runs solve-field under Cygwin bash on a worker thread, which shares `stage`,
 * `stageStarted` and `alarm` with the timer. Any timeout or device error routes through
 * STAGE_ALARM to STAGE_FINISH_BUTTON, which ends the loop.
 */
using System;
using System.Collections.Generic;
using ASCOM.DriverAccess;
using MaxIm;
using System.Windows.Forms;
using FocusMax;
using WMPLib;
using ASCOM.Astrometry;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Timers;
using System.Globalization;
using System.Threading;
using IniParser.Model;
using Microsoft.Win32;

namespace astroGodzilla
{
    public class Godzilla
    {
        /// <summary>
        /// Timeouts are compared, in minutes, with the time elapsed since `stageStarted`.
        /// SLEW_WAIT_SECOND is only the default settle count for "slew"/"settle", counted in timer
        /// ticks of about one second each.
        /// </summary>
        private const int
            //Таймауты
            SLEW_TIMEOUT_MINUTE = 5,
            FOCUS_TIMEOUT_MINUTE= 5,
            SETTLE_TIMEOUT_MINUTE= 2,

            SLEW_WAIT_SECOND = 10; //1sec tick

        /// <summary>
        /// Stage codes read by the `switch` in tick and passed to the form's buttonStatus. Only the
        /// two *_RESOLVE_WAIT stages are left by astrometryListener on its worker thread; every
        /// other transition happens inside tick.
        /// </summary>
        public const int
            //Стадии
            STAGE_START = 0,
            STAGE_CHOOSE_TASK = 10,
            STAGE_FOCUS_SLEW_WAIT = 20,
            STAGE_FOCUS_CAPTURE_WAIT = 30,
            STAGE_FOCUS_RESOLVE_WAIT = 40,
            STAGE_FOCUS_RESLEW_START = 50,
            STAGE_FOCUS_RESLEW_WAIT = 60,
            STAGE_FOCUS_START = 65,
            STAGE_FOCUS_WAIT = 70,
            STAGE_SLEW_START = 80,
            STAGE_SLEW_WAIT = 85,
            STAGE_CAPTURE_EXPOSE = 90,
            STAGE_CAPTURE_EXPOSE_WAIT = 100,
            STAGE_CAPTURE_RESOLVE_WAIT = 110,
            STAGE_CAPTURE_RESLEW_START = 120,
            STAGE_CAPTURE_RESLEW_WAIT = 130,
            STAGE_PHD_GUIDE_START = 140,
            STAGE_PHD_GUIDE_START_SETTLING = 150,
            STAGE_CAPTURE_FRAME_START = 155,
            STAGE_CAPTURE_FRAME_WAIT = 160,
            STAGE_CAPTURE_FRAME_SETTLING = 170,
            STAGE_ALARM = 900,
            STAGE_FINISH = 1000,
            STAGE_FINISH_BUTTON = 1100;

        public RegistryKey registry;
        /// <summary>
        /// Supplies the next target and persists task completion; CHOOSE_TASK relies on
        /// getFirstTarget returning null once nothing is left.
        /// </summary>
        public Cartes cartes;
        /// <summary>
        /// Used only to pick a focus star near the target for the task's filter.
        /// </summary>
        public Repo.BrightStarRepository Catalog;
        /// <summary>
        /// ASCOM mount, which takes right ascension in hours. Target coordinates here are in
        /// degrees, so every slew and sync divides by 360 and multiplies by 24.
        /// </summary>
        public Telescope telescope;
        public Phd phd;
        public MaxIm.CCDCamera maxim;
        /// <summary>
        /// Maps a filter name to a wheel slot. It must contain "L", because every plate-solve frame
        /// is taken through that key without a check.
        /// </summary>
        public Dictionary<string,int> filters;
        public FocusMax.FocusControl focus;

        /// <summary>
        /// Created in Start. tick stops it on entry and restarts it on exit, so a slow step never
        /// overlaps the next tick.
        /// </summary>
        private System.Windows.Forms.Timer timerRun;
        /// <summary>
        /// Written by tick, by Stop and by the astrometry worker thread. tick reads it once per
        /// call.
        /// </summary>
        public int stage = STAGE_START;
        /// <summary>
        /// Text shown in the message box and log when STAGE_ALARM runs. astrometryListener may also
        /// set it.
        /// </summary>
        public string alarm;
        /// <summary>
        /// Reset on every stage change that has a timeout. All timeout checks and the exposure
        /// progress bar measure from it.
        /// </summary>
        private DateTime stageStarted;

        /// <summary>
        /// Together with lastFocusTime, decides in CHOOSE_TASK whether to refocus. Both are set
        /// only after a successful focus run.
        /// </summary>
        private String lastFocusFilter;
        private DateTime lastFocusTime;

        private Thread astrometryThread;

        /// <summary>
        /// Image scale in arcseconds per pixel, filled by fillPixelSize on the first successful
        /// solve attempt. While it is 0, the value is recomputed on each solve.
        /// </summary>
        private double pixelSize = 0;

        private Target focusStar;
        private Target target;
        private Task task;
        private int framesLeft;

        /// <summary>
        /// Settle countdown in ticks. The wait stages decrement it only on ticks when the mount is
        /// no longer slewing.
        /// </summary>
        private int slewWaitLeft;

        /// <summary>
        /// Field size in degrees, derived in fillPixelSize. fieldWidth sets the first solve radius;
        /// fieldHeight sets the 5% pointing tolerance.
        /// </summary>
        private double fieldWidth;
        private double fieldHeight;

        /// <summary>
        /// Only logs a wake-up line. Devices and collaborators are assigned to the public fields
        /// before Start is called.
        /// </summary>
        public Godzilla()
        {
            logScreen("Годзилла просыпается. Version: 0.7b");
        }

        /// <summary>
        /// Returns false without creating the timer if a device is missing or cooling cannot be
        /// enabled. Otherwise it prepares the mount, guider and camera, then starts ticking in
        /// STAGE_CHOOSE_TASK.
        /// </summary>
        public bool Start()
        {
            if (!startConnect()) return false;
            if (!startSetCcdTemp()) return false;

            stage = STAGE_CHOOSE_TASK;
            stageStarted = DateTime.Now;

            // An empty filter and a time at year 1 make the first CHOOSE_TASK with focus enabled
            // always refocus. The elapsed minutes are then far above any configured interval.
            lastFocusFilter = "";
            lastFocusTime = new DateTime(0);

            if (telescope.AtPark == true)
            {
                telescope.Unpark();
                 logScreen("Start - монти распарковал");
            }
            if (telescope.Tracking != true)
            {
                telescope.Tracking = true;
                logScreen("Start - ведение монти включил");
            }
            // Starts PHD looping exposures so that guideStart can later begin guiding.
            phd.loop();
            try
            {
                // Clears any exposure left running in the camera. The exception is swallowed
                // because there may be none to abort.
                maxim.AbortExposure();
            }
            catch { }
            timerRun = new System.Windows.Forms.Timer();
            timerRun.Interval = 1000;
            timerRun.Tick += new EventHandler(tick);
            timerRun.Start();

            return true;
        }

        /// <summary>
        /// With park set, the setpoint is raised to the "ccd"/"warm" value (default 30) and the
        /// cooler is left on. Setting STAGE_FINISH_BUTTON means a following tick goes to the branch
        /// that returns without restarting the timer. Always returns true.
        /// </summary>
        public bool Stop(bool park)
        {
            if (park)
                maxim.TemperatureSetpoint = Globals.tune.getInt32("ccd", "warm", 30);
            stage = STAGE_FINISH_BUTTON;
            phd.guideEnd();
            try
            {
                maxim.AbortExposure();
            }
            catch { }
            return true;
       }

        /// <summary>
        /// Each tick handles exactly one stage step. The timer is restarted at the end of every
        /// branch except STAGE_FINISH_BUTTON, which is the only way the loop stops.
        /// </summary>
        private void tick(object sender, EventArgs e)
        {
            // A tick already queued when the timer was stopped is dropped here.
            if (!timerRun.Enabled) 
                return;
            // Stopped before any device call, so long synchronous steps (saving images, modal
            // alarm box) cannot re-enter tick.
            timerRun.Stop();
            Globals.form.buttonStatus(stage, "");

            // Only logs the settle countdown. The first post-slew tick, where the counter still
            // equals the configured value, goes to the info log; later counts go to debug.
            if (slewWaitLeft > 0 && !telescope.Slewing)
            {
                if (slewWaitLeft == Globals.tune.getInt32("slew", "settle", SLEW_WAIT_SECOND))
                 logScreen("Run - Ожидание после перехода, сек: " + Globals.tune.getInt32("slew", "settle", SLEW_WAIT_SECOND));
                else
                    logDebug("Run - Ожидание после перехода, сек: " + slewWaitLeft);
            }
            
            switch (stage)
            {
                // Picks the first open target and its first task. If no target is left, the
                // session ends. If the wheel lacks the task's filter, the task is closed and
                // persisted and the stage stays here, so the next tick picks the next task.
                case STAGE_CHOOSE_TASK:
                    Globals.form.setProgress(0, 100, 0, 100);
                    target = cartes.getFirstTarget();
                    if (target == null)
                    {
                        stage = STAGE_FINISH;
                        break;
                    }
                    logScreen("Run - Выбрал цель: " + target);
                    task = target.getFirstTask();
                    logScreen("Run - Выбрал задачу: " + task);
                    if (!filters.ContainsKey(task.getFilter()))
                    {
                        logScreen("Run - В колесе нет фильтра: " + task.getFilter());
                        task.setCompleted(true);
                        cartes.persist();
                        Globals.form.actualizeList();
                        logScreen("Run - Задача была закрыта: " + task.ToString());
                    }
                    else if ( Globals.form.isEnabledFocus() && 
                        ((DateTime.Now - lastFocusTime).TotalMinutes > Globals.tune.getInt32("focus", "minutes", 60)
                            || lastFocusFilter != task.getFilter())
                    )
                    {
                        logScreen("Run - Требуется перефокусировка");
                        focusStar = Catalog.findFocusStar(target, task.getFilter());
                        logScreen("Run - Выбрал фокус звезду: " + focusStar.jNow().getRa() + "," + focusStar.jNow().getDec());
                        // Converts the focus star's JNow RA from degrees to hours (180° becomes 12
                        // h). The slew is asynchronous, so completion is polled in the next stage.
                        telescope.SlewToCoordinatesAsync(focusStar.jNow().getRa() / 360.0 * 24, focusStar.jNow().getDec());
                        stage = STAGE_FOCUS_SLEW_WAIT;
                        Globals.form.buttonStatus(stage, "Поворот Фокус");
                        slewWaitLeft = Globals.tune.getInt32("slew", "settle", SLEW_WAIT_SECOND);
                        stageStarted = DateTime.Now;
                        logScreen("Run - Телескоп поворачивается к фокус-звезде");
                    }
                    else
                    {
                        if (Globals.form.isEnabledFocus())
                            logScreen("Run - Перефокусировка не нужна прошло, минут: " + Math.Round((DateTime.Now - lastFocusTime).TotalMinutes) + "/" + Globals.tune.getInt32("focus", "minutes", 60));
                        stage = STAGE_SLEW_START;
                        Globals.form.buttonStatus(stage, "Поворот Цель");
                    }
                    break;

                // Waits for the slew to the focus star. The timeout counts from the slew command,
                // not from its end.
                case STAGE_FOCUS_SLEW_WAIT:
                    if ((DateTime.Now - stageStarted).TotalMinutes > SLEW_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Слишком долгий переход к фокус-звезде, вероятно сбой. Таймаут, минут: " + SLEW_TIMEOUT_MINUTE);
                        alarm = "Переход к фокус-звезде длится " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    // The && short-circuit keeps the countdown frozen while the mount is slewing.
                    // With the default of 10, the plate-solve frame starts about 10 ticks after
                    // slewing stops.
                    if ( (!telescope.Slewing && --slewWaitLeft <= 0))
                    {
                        Globals.form.buttonStatus(stage, "Поворот Ok");
                        logScreen("Run - Телескоп повернул к фокус-звезде");
                        // The solve frame always uses L, binned per "astrometry"/"bin" (default 4)
                        // and full frame. BinY is set only when the camera's XYBinning reports
                        // true.
                        maxim.Filter = (short)filters["L"]; //Luminance
                        maxim.BinX = (short)Globals.tune.getInt32("astrometry", "bin", 4);
                        if (maxim.XYBinning) maxim.BinY = (short)Globals.tune.getInt32("astrometry", "bin", 4);
                        maxim.SetFullFrame();
                        logScreen("Run - Делаю кадр в L, bin" + maxim.BinX + " для уточнения привязки после перехода на фокус-звезду");
                        // Exposure length comes from "astrometry"/"exposure" (default 3 s). The
                        // second argument 1 requests a light frame, and the third is the wheel
                        // slot for L.
                        maxim.Expose(Globals.tune.getInt32("astrometry", "exposure", 3), 1, filters["L"]);
                        stage = STAGE_FOCUS_CAPTURE_WAIT;
                        Globals.form.buttonStatus(stage, "Кадр Уточнение");
                        stageStarted = DateTime.Now;
                    }
                    break;
                case STAGE_FOCUS_CAPTURE_WAIT:
                    // Allows the exposure rounded up to whole minutes plus one. The default 3 s
                    // gives ceil(0.05)+1 = 2 minutes; a 120 s setting gives 3 minutes.
                    if ((DateTime.Now - stageStarted).TotalMinutes > Math.Ceiling(Globals.tune.getDouble("astrometry", "exposure", 3) / 60) + 1)
                    {
                        logScreen("Run - Error - Слишком долго получает кадр привязки для до-перехода на фокус-звезду");
                        alarm = "Кадр ресолва до-перехода к фокус-звезде не получен в течение " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    try
                    {
                        if (maxim.ImageReady)
                        {
                            Globals.form.buttonStatus(stage, "Кадр Ok");
                            logScreen("Run - Получил кадр уточнения привязки после перехода на фокус-звезду");
                            maxim.Document.DisplayName = target.getName() + ": уточнение привязки после перехода на фокус-звезду";
                            // Overwrites the single file that astrometryListenerWorker passes to
                            // solve-field as /tmp/godzilla.fit inside Cygwin. When "fits"/"debug"
                            // is 1 (the default), a copy also goes to the target's "focus" folder.
                            maxim.SaveImage(Globals.pathCygwin + "tmp\\godzilla.fit");
                            if (Globals.tune.getInt32("fits", "debug", 1) == 1) maxim.SaveImage(getFolder("focus") + getFilename("focus"));
                            // The stage must be set before the thread starts. The thread advances
                            // only from a *_RESOLVE_WAIT value, and a later assignment here could
                            // overwrite its result.
                            stage = STAGE_FOCUS_RESOLVE_WAIT;
                            Globals.form.buttonStatus(stage, "Уточнение Фокус");
                            stageStarted = DateTime.Now;
                            astrometryThread = new Thread(new ThreadStart(astrometryListener));
                            astrometryThread.Start();
                            logScreen("Run - Запустил astrometry.net");
                        }
                    }
                    catch (Exception ex)
                    {
                        logDebug("Run - STAGE_FOCUS_CAPTURE_WAIT: " + ex.Message);
                        logScreen("Run - Error - Ошибка получения кадра изображения");
                        alarm = "Ошибка получения кадра изображения";
                        stage = STAGE_ALARM;
                        break;
                    }
                    break;

                // Has no timeout. Only the astrometry thread moves the machine on, either to
                // STAGE_FOCUS_RESLEW_START or to STAGE_ALARM.
                case STAGE_FOCUS_RESOLVE_WAIT:
                    Globals.form.buttonStatus(stage, "Уточнение Фокус");
                    break;
                case STAGE_FOCUS_RESLEW_START:
                    // Compares the mount's reported position after the sync with the focus star,
                    // both in degrees. Example: an RA difference of 0.03° and a Dec difference of
                    // 0.04° give 0.05°, or 3.0′. With fieldHeight 0.8°, the 5% limit is 0.04°, so
                    // a reslew follows. If fieldHeight is still 0, the limit is 0 and a reslew
                    // always follows.
                    double diffRA = Math.Abs(telescope.RightAscension / 24 * 360 - focusStar.jNow().getRa());
                    double diffDec = Math.Abs(focusStar.jNow().getDec() - telescope.Declination);
                    double diff2 = Math.Sqrt(diffRA * diffRA + diffDec * diffDec);
                    logScreen("Run - Ошибка наведения " + (diff2 * 60).ToString("0.0") + " угл. мин. (" + (diff2 / fieldHeight * 100).ToString("0.0") + "% высоты поля)");
                    if (diff2 < fieldHeight * 0.05)
                    {
                        stage = STAGE_FOCUS_START;
                        Globals.form.buttonStatus(stage, "Фокусировка");
                    }
                    else
                    {
                        logScreen("Run - Ошибка наведения больше 5%. Запустил до-переход к фокус-звезде после ресолва");
                        telescope.SlewToCoordinatesAsync(focusStar.jNow().getRa() / 360.0 * 24, focusStar.jNow().getDec());
                        stage = STAGE_FOCUS_RESLEW_WAIT;
                        Globals.form.buttonStatus(stage, "ДоПоворот Фокус");
                        slewWaitLeft = Globals.tune.getInt32("slew", "settle", SLEW_WAIT_SECOND);
                        stageStarted = DateTime.Now;
                    }
                    break;
                // Same settle logic as the first slew. After this correction slew, focusing starts
                // directly with no second solve.
                case STAGE_FOCUS_RESLEW_WAIT:
                    if ((DateTime.Now - stageStarted).TotalMinutes > SLEW_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Слишком долгий до-переход к фокус-звезде, вероятно сбой. Таймаут, минут: " + SLEW_TIMEOUT_MINUTE);
                        alarm = "До-переход к фокус-звезде длится " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    if (!telescope.Slewing && --slewWaitLeft <= 0)
                    {
                        logScreen("Run - Завершён до-переход к фокус-звезде после ресолва");
                        stage = STAGE_FOCUS_START;
                        Globals.form.buttonStatus(stage, "Фокусировка");
                    }
                    break;
                case STAGE_FOCUS_START:
                    // The mount arrives with L selected from the solve frame, so only a different
                    // task filter needs a wheel change before focusing.
                    if(task.getFilter() != "L")
                    {
                        maxim.Filter = (short)filters[task.getFilter()];
                        logScreen("Run - Сменил фильтр с L на " + task.getFilter() );
                    }
                    logScreen("Run - Начал процедуру фокусировки");
                    focus.FocusAsync();
                    stage = STAGE_FOCUS_WAIT;
                    stageStarted = DateTime.Now;
                    break;
                // Focusing gets FOCUS_TIMEOUT_MINUTE from the FocusAsync call.
                case STAGE_FOCUS_WAIT:
                    if ((DateTime.Now - stageStarted).TotalMinutes > FOCUS_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Слишком долго фокусирует. Таймаут, минут: " + FOCUS_TIMEOUT_MINUTE);
                        alarm = "Фокусировка длится " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }

                    // Status 0 raises the alarm and 1 records the filter and time that CHOOSE_TASK
                    // checks next. Status -1 keeps waiting. Any other value also keeps waiting
                    // until the timeout.
                    switch (focus.FocusAsyncStatus)
                    {
                        case 0:
                            Globals.form.buttonStatus(stage, "Фокусировка Ошибка");
                            logScreen("Run - Error - Ошибка фокусировки");
                            alarm = "Ошибка фокусировки!";
                            stage = STAGE_ALARM;
                            break;
                        case 1:
                            Globals.form.buttonStatus(stage, "Успешно " + task.getFilter() + "," + string.Format("{0:00}:{1:00}", DateTime.Now.Hour, DateTime.Now.Minute));
                            logScreen("Run - Фокусировка успешно окончена");


                            lastFocusFilter = task.getFilter();
                            lastFocusTime = DateTime.Now;
                            stage = STAGE_SLEW_START;
                            Globals.form.buttonStatus(stage, "Поворот Объект");
                            break;
                        case -1:
                            break;
                    }
                    break;
                    
                case STAGE_SLEW_START:
                    // Slews to the target's JNow position in hours. The log line prints the
                    // target's own getRa/getDec values instead.
                    telescope.SlewToCoordinatesAsync(target.jNow().getRa() / 360.0 * 24, target.jNow().getDec());
                    logScreen("Run - Перехожу на объект съёмкки: " + target.getRa() + "," + target.getDec());
                    stage = STAGE_SLEW_WAIT;
                    slewWaitLeft = Globals.tune.getInt32("slew", "settle", SLEW_WAIT_SECOND);
                    stageStarted = DateTime.Now;
                    break;
                // Same timeout and settle countdown as the focus slews, followed by a plate-solve
                // frame of the target.
                case STAGE_SLEW_WAIT:
                    if ((DateTime.Now - stageStarted).TotalMinutes > SLEW_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Слишком долгий переход к цели съёмки, вероятно сбой. Таймаут, минут: " + SLEW_TIMEOUT_MINUTE);
                        alarm = "Переход к цели съёмки длится " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    if (!telescope.Slewing && --slewWaitLeft <= 0)
                    {
                        Globals.form.buttonStatus(stage, "Поворот Ok");
                        logScreen("Run - Телескоп повернулся к цели съёмки");
                        stage = STAGE_CAPTURE_EXPOSE;
                        Globals.form.buttonStatus(stage, "Уточнение Цель");
                    }
                    break;
                // Repeats the focus path's solve frame (L, astrometry binning, full frame) now
                // that the mount points at the target.
                case STAGE_CAPTURE_EXPOSE:
                    maxim.Filter = (short)filters["L"]; //Luminance
                    maxim.BinX = (short)Globals.tune.getInt32("astrometry", "bin", 4);
                    if (maxim.XYBinning) maxim.BinY = (short)Globals.tune.getInt32("astrometry", "bin", 4);
                    maxim.SetFullFrame();
                    logScreen("Run - Делаю кадр в L, bin" + maxim.BinX + " для уточнения привязки после перехода на цель");
                    maxim.Expose(Globals.tune.getInt32("astrometry", "exposure", 3), 1, filters["L"]);
                    stage = STAGE_CAPTURE_EXPOSE_WAIT;
                    stageStarted = DateTime.Now;
                    break;
                // Same timeout formula as STAGE_FOCUS_CAPTURE_WAIT. The debug copy goes to the
                // target's "solve" folder.
                case STAGE_CAPTURE_EXPOSE_WAIT:
                    if ((DateTime.Now - stageStarted).TotalMinutes > Math.Ceiling(Globals.tune.getDouble("astrometry", "exposure", 3) / 60) + 1)
                    {
                        logScreen("Run - Error - Слишком долго получает кадр привязки для до-перехода к цели съёмки");
                        alarm = "Кадр ресолва до-перехода к цели съёмки не получен в течение " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    try
                    {
                        if (maxim.ImageReady)
                        {
                            Globals.form.buttonStatus(stage, "Уточнение Ок");
                            logScreen("Run - Получил кадр уточнения привязки после перехода на цель");
                            maxim.Document.DisplayName = target.getName() + ": уточнение привязки после перехода на цель";
                            maxim.SaveImage(Globals.pathCygwin + "tmp\\godzilla.fit");
                            if (Globals.tune.getInt32("fits", "debug", 1) == 1) maxim.SaveImage(getFolder("solve") + getFilename("solve"));
                            stage = STAGE_CAPTURE_RESOLVE_WAIT;
                            Globals.form.buttonStatus(stage, "Уточнение Цель");
                            stageStarted = DateTime.Now;
                            astrometryThread = new Thread(new ThreadStart(astrometryListener));
                            astrometryThread.Start();
                            logScreen("Run - Запустил astrometry.net");
                        }
                    }
                    catch (Exception ex)
                    {
                        logDebug("Run - STAGE_FOCUS_CAPTURE_WAIT: " + ex.Message);
                        logScreen("Run - Error - Ошибка получения кадра изображения");
                        alarm = "Ошибка получения кадра изображения";
                        stage = STAGE_ALARM;
                        break;
                    }
                    break;
                // Left only by the astrometry thread, which sets STAGE_CAPTURE_RESLEW_START on
                // success or STAGE_ALARM on failure.
                case STAGE_CAPTURE_RESOLVE_WAIT:
                    break;
                // Unlike the focus path, there is no tolerance check here: after a solve, the
                // mount is always reslewed to the target.
                case STAGE_CAPTURE_RESLEW_START:
                    logScreen("Run - Запустил до-переход к цели после ресолва");
                    telescope.SlewToCoordinatesAsync(target.jNow().getRa() / 360.0 * 24, target.jNow().getDec());
                    stage = STAGE_CAPTURE_RESLEW_WAIT;
                    Globals.form.buttonStatus(stage, "ДоПоворот Цель");
                    slewWaitLeft = Globals.tune.getInt32("slew", "settle", SLEW_WAIT_SECOND);
                    stageStarted = DateTime.Now;
                    break;
                case STAGE_CAPTURE_RESLEW_WAIT:
                    if ((DateTime.Now - stageStarted).TotalMinutes > SLEW_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Слишком долгий допереход к цели съёмки, вероятно сбой. Таймаут, минут: " + SLEW_TIMEOUT_MINUTE);
                        alarm = "До-переход к цели съёмки длится " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    if (!telescope.Slewing && --slewWaitLeft <= 0)
                    {
                        Globals.form.buttonStatus(stage, "ДоПоворот Ok");
                        logScreen("Run - Завершён до-переход к цели после ресолва");
                        stage = STAGE_PHD_GUIDE_START;
                        Globals.form.buttonStatus(stage, "Гид Старт");
                        stageStarted = DateTime.Now;
                    }
                    break;
                // Guiding starts only after the final correction slew, so the guide star is picked
                // at the imaging position.
                case STAGE_PHD_GUIDE_START:
                    logScreen("Run - PHD: Запуск гидирования");
                    phd.guideStart();
                    stage = STAGE_PHD_GUIDE_START_SETTLING;
                    Globals.form.buttonStatus(stage, "Гид Успокоение");
                    stageStarted = DateTime.Now;
                    break;
                // PHD's settled flag ends this stage. framesLeft is reset to the task's full count
                // here, so a series restarts from the beginning whenever guiding is restarted.
                case STAGE_PHD_GUIDE_START_SETTLING:
                    if ((DateTime.Now - stageStarted).TotalMinutes > SETTLE_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Гид успокаивается слишком долго. Таймаут, минут: " + SETTLE_TIMEOUT_MINUTE);
                        alarm = "Гид пытается успокоиться уже " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    if (phd.settled)
                    {
                        Globals.form.buttonStatus(stage, "Гид Успокоился");
                        logScreen("Run - Гид успокоился");
                        framesLeft = task.getCount();
                        stage = STAGE_CAPTURE_FRAME_START;
                    }
                    break;
                // The guide RMS accumulators are cleared per frame, so the FITS keys written later
                // cover only this exposure. The filter lookup cannot miss, because CHOOSE_TASK
                // closed any task whose filter is not in the wheel.
                case STAGE_CAPTURE_FRAME_START:
                    logDebug("Run - Сброс RMS гида");
                    logScreen("Run - Запуск съёмки кадра изображения " + task.getExposure() + " сек, фильтр " + task.getFilter() + ", bin" + task.getBin());
                    phd.rmsN = 0; phd.rmsX = 0; phd.rmsY = 0;
                    maxim.BinX = (short)task.getBin();
                    if (maxim.XYBinning) maxim.BinY = (short)task.getBin();
                    maxim.SetFullFrame();
                    maxim.Expose(task.getExposure(), 1, filters[task.getFilter()]);
                    stage = STAGE_CAPTURE_FRAME_WAIT;
                    Globals.form.buttonStatus(stage, "Кадр Цель");
                    stageStarted = DateTime.Now;
                    break;

                // Progress shows elapsed seconds against the exposure length, and frames done as
                // count minus framesLeft. This stage has no timeout; only an ImageReady exception
                // raises an alarm.
                case STAGE_CAPTURE_FRAME_WAIT:
                    Globals.form.setProgress(Convert.ToInt32(Math.Floor((DateTime.Now - stageStarted).TotalSeconds)), task.getExposure(), task.getCount() - framesLeft, task.getCount());
                    try
                    {
                        if (!maxim.ImageReady)
                            break;
                    }
                    catch (Exception)
                    {
                        logScreen("Run - Error - Произошла ошибка получения изображения");
                        alarm = "Произошла ошибка получения изображения";
                        stage = STAGE_ALARM;
                        break;
                    }
                    Globals.form.buttonStatus(stage, "Цель Ok");
                    logScreen("Run - Получил кадр изображения");

                    // getFilename writes the OBJECT and AUTOSW keys into the open image, so it and
                    // the RMS keys must run before SaveImage.
                    String path = getFolder();
                    String file = getFilename();

                    // Stores sqrt(rmsX / n) with n floored at 1, so a frame with no guide samples
                    // records 0.0. Example: rmsX 2.5 over 10 samples gives sqrt(0.25), stored as
                    // "0.5".
                    maxim.Document.SetFITSKey("GUIDERMX", Math.Sqrt(phd.rmsX / Math.Max(phd.rmsN, 1)).ToString("0.0") );
                    maxim.Document.SetFITSKey("GUIDERMY", Math.Sqrt(phd.rmsY / Math.Max(phd.rmsN, 1)).ToString("0.0"));

                    maxim.SaveImage(path + file);
                    logScreen("Run - Сохранил файл: " + path + file);
                    // Hands the saved file's path to the DeepSkyStacker runner; the created object
                    // is not kept.
                    new Quality.DeepSkyStackerRunner(path+file);

                    framesLeft--;
                    // Closing the task stops guiding and returns to CHOOSE_TASK. The next task
                    // then slews, solves and starts guiding again from scratch.
                    if (framesLeft == 0)
                    {
                        Globals.form.setProgress(task.getExposure(), task.getExposure(), task.getCount() - framesLeft, task.getCount());
                        logScreen("Run - Был снят последний кадр задачи");
                        task.setCompleted(true);
                        cartes.persist();
                        Globals.form.actualizeList();
                        logScreen("Run - Задача была закрыта: " + task.ToString());
                        phd.guideStop();
                        logScreen("Run - Остановил гидирование");
                        stage = STAGE_CHOOSE_TASK;
                        stageStarted = DateTime.Now;
                    }
                    else
                    {
                        logScreen("Run - Осталось снять кадров в серии: " + framesLeft);
                        // Dither only when the task asks for it. Either way, the next frame waits
                        // in STAGE_CAPTURE_FRAME_SETTLING for PHD's settled flag.
                        if (task.getDither() == true)
                        {
                            phd.dither();
                            logScreen("Run - PHD начал межкадровую подвижку");
                        }
                        stage = STAGE_CAPTURE_FRAME_SETTLING;
                        Globals.form.buttonStatus(stage, "Гид Подвижка");
                        stageStarted = DateTime.Now;
                    }
                    break;
                // Without a dither, phd.settled is normally still true, so this stage passes on
                // the next tick and the next frame starts.
                case STAGE_CAPTURE_FRAME_SETTLING:
                    if ((DateTime.Now - stageStarted).TotalMinutes > SETTLE_TIMEOUT_MINUTE)
                    {
                        logScreen("Run - Error - Гид успокаивается слишком долго. Таймаут, минут: " + SETTLE_TIMEOUT_MINUTE);
                        alarm = "Гид пытается успокоиться уже " + (DateTime.Now - stageStarted).TotalMinutes.ToString("0.0") + " мин.";
                        stage = STAGE_ALARM;
                        break;
                    }
                    if (phd.settled)
                    {
                        if (task.getDither() == true)
                        {
                            logScreen("Run - Гид успокоился");
                        }
                        Globals.form.buttonStatus(stage, "Гид Успокоился");
                        stage = STAGE_CAPTURE_FRAME_START;
                        Globals.form.buttonStatus(stage, "Кадр Цель");
                    }
                    break;

                // Plays the configured alarm sound and shows a modal box. Because the timer is
                // stopped during tick, no further step runs until the box is closed.
                case STAGE_ALARM:
                    logScreen("Alarm - Съёмка закончена по тревоге: " + alarm);
                    WindowsMediaPlayer finishMedia = new WindowsMediaPlayerClass();
                    finishMedia.URL = Globals.tune.get("alarm", "mp3", "godzilla.mp3");
                    finishMedia.controls.play();
                    System.Windows.Forms.MessageBox.Show(alarm, "Что-то случилось!!! :)");
                    stage = STAGE_FINISH_BUTTON;
                    break;
                // Reached only when getFirstTarget returns null; it plays the finish sound before
                // shutting down.
                case STAGE_FINISH:
                    logScreen("Stop - Съёмка закончена, целей нет");
                    WindowsMediaPlayer finishOkMedia = new WindowsMediaPlayerClass();
                    finishOkMedia.URL = Globals.tune.get("finish", "mp3", "godzilla-win.mp3");
                    finishOkMedia.controls.play();
                    stage = STAGE_FINISH_BUTTON;
                    break;
                // Hands shutdown to the form's Stop(true) and returns without restarting the
                // timer, which ends the session loop.
                case STAGE_FINISH_BUTTON:
                    if (Globals.form.Stop(true) == true)
                    {
                        logScreen("Stop - Успешная парковка и окончание съёмки");
                    }
                    else
                    {
                        logScreen("Stop - Ошибка корректного окончания съёмки");
                    }
                    Globals.form.actualizeList();
                    return;
            }
            timerRun.Start();
        }


        //компонует путь до папки: //диск//ASTRO//имя_объекта//фильтр//
        private String getFolder(String debug = "")
        {
            // Uses "fits"/"path", falling back to the ASTRO folder on the drive root of
            // Globals.path when the configured folder is missing. Each level is created as needed.
            // Example: Globals.path "D:\Tools\" with target M31 and filter Ha gives
            // "D:\ASTRO\M31\Ha\". A debug name such as "focus" replaces the filter level.
            String dir = Globals.tune.get("fits", "path", System.IO.Path.GetPathRoot(Globals.path) + @"ASTRO\");
            if(!System.IO.Directory.Exists(dir)) dir = System.IO.Path.GetPathRoot(Globals.path) + @"ASTRO\";
            if (dir.Substring(dir.Length - 1, 1) != @"\") dir += @"\";
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            dir += target.getName() + @"\";
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            dir += (debug == "" ? task.getFilter() : debug) + @"\";
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        //компонует им файла: Имя_Телескопа-Имя_Камеры-ГодМесДень-ЧасМинСек-имя_объекта-фильтр-бин-времяэкспозиции.fit
        private String getFilename(String debug = "")
        {
            // Writes the object name and the form's caption into the open image's header before
            // the name is built. The saved FITS therefore carries them too.
            maxim.Document.SetFITSKey("OBJECT", target.getName());
            maxim.Document.SetFITSKey("AUTOSW", Globals.form.Text);

            // Takes OBSERVER and TELESCOP from the image header, then adds the UTC time, target,
            // filter (or debug label), and the task's bin and exposure. For debug solve frames,
            // the bin and exposure parts still come from the task, not from the solve frame.
            String filename = maxim.Document.GetFITSKey("OBSERVER").ToString() //Имя_Телескопа
                + "_" + maxim.Document.GetFITSKey("TELESCOP").ToString()          //Имя_Камеры
                + "-" + string.Format("{0:yyyy-MM-dd-HH_mm_ss}", DateTime.Now.ToUniversalTime())    //ГодМесДень-ЧасМинСек (UTC)
                + "-" + target.getName()                                         //имя_объекта
                + "-" + (debug == "" ? task.getFilter() : debug)                               //фильтр
                + "-bin" + task.getBin().ToString()                              //бин
                + "-" + task.getExposure().ToString() + "s"                      //время_экспозиции
                + ".fit";                                                        
            
            // Also retitles the open image in MaxIm with the file name.
            maxim.Document.DisplayName = filename;
            return filename;
        }

        private void fillPixelSize()
        {
            // Computed only once per session; a 0 means no earlier attempt succeeded.
            if (pixelSize > 0) return; // вычислен
            try {
                // Pixel scale is 2·atan(pixel/2f) in degrees × 3600, which is where 7200 comes
                // from. Example: XPIXSZ 5.4 µm and FOCALLEN 1000 mm give 0.0054/2000 = 2.7e-6 rad,
                // so about 1.114″ per pixel.
                pixelSize = 7200*Math.Atan(Convert.ToDouble(maxim.Document.GetFITSKey("XPIXSZ"))/1000 / (2* Convert.ToDouble(maxim.Document.GetFITSKey("FOCALLEN")))) * 180 / Math.PI;
                // Converts NAXIS pixels to degrees. Example: 3000 pixels at 1.114″ is 3342″, about
                // 0.93°. If any key is missing or unparsable, the exception is swallowed and the
                // values computed so far are kept.
                fieldWidth = pixelSize * Convert.ToInt32(maxim.Document.GetFITSKey("NAXIS1")) / 60/60;
                fieldHeight= pixelSize * Convert.ToInt32(maxim.Document.GetFITSKey("NAXIS2")) / 60 / 60;
            }
            catch {
                
            }
        }

        /// <summary>
        /// Runs on its own thread after a solve frame is saved. It updates the shared `stage` that
        /// the next tick reads.
        /// </summary>
        private void astrometryListener()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            fillPixelSize();
            // First tries a radius based on the computed field width. If that fails, it retries
            // with fieldSize 90, a 180° radius that covers the whole sky.
            if (!astrometryListenerWorker(pixelSize, fieldWidth)) //попытка угадать
                if (!astrometryListenerWorker(pixelSize, 90))   //угадать не удалось - делает затратный поиск
                {
                    Globals.log(Globals.LOG_INFO, "astrometry.net - Error - ошибка ресолва");
                    alarm = "Ошибка ресолва astrometry.net";
                    stage = STAGE_ALARM;
                }
            // After an alarm, the stage is STAGE_ALARM, so neither branch below matches and the
            // alarm stands. On success, the resolve-wait stage advances to its reslew stage.
            stageStarted = DateTime.Now;
            if(stage == STAGE_FOCUS_RESOLVE_WAIT)
            {
                stage = STAGE_FOCUS_RESLEW_START;
            }
            else if (stage == STAGE_CAPTURE_RESOLVE_WAIT)
            {
                stage = STAGE_CAPTURE_RESLEW_START;
            }
        }

        /// <summary>
        /// Returns true only when solve-field prints a field centre and the mount accepts a sync to
        /// it. A sync failure also returns false, which makes the caller retry with the wide
        /// search.
        /// </summary>
        private bool astrometryListenerWorker(double pixelSize , double fieldSize)
        {
            // The scale bounds are ±5% of pixelSize; 1.114″ gives 1.0583 to 1.1697. The search
            // centre is the mount's current position, converted from hours to degrees, and the
            // radius is ceil(2·fieldSize) degrees. A field of 0.93° gives a radius of 2°.
            String argv =
                "--cpulimit 30 --overwrite --depth 20,30,40 --sigma " + Globals.tune.getInt32("astrometry", "sigma", 50) + " --no-plots -N none -r --objs 100 --resort --no-verify"
                + " --scale-units arcsecperpix --scale-low " + (pixelSize * 0.95).ToString() + " --scale-high " + (pixelSize*1.05).ToString()
                + " --ra " + (telescope.RightAscension * 360 / 24).ToString() + " --dec " + telescope.Declination.ToString() + " --radius " + Math.Ceiling(fieldSize*2).ToString();
            Globals.log(Globals.LOG_DEBUG, "astrometry: " + argv);
            using Process proc = new Process();
            proc.StartInfo.FileName = Globals.pathCygwin + @"bin\bash.exe";
            // Runs solve-field through a login bash shell in Cygwin, so its Unix-style /tmp path
            // points to the file saved under Globals.pathCygwin.
            proc.StartInfo.Arguments = "--login -c \"solve-field /tmp/godzilla.fit " + argv + "\"";
            logScreen("astrometry.net - попытка ресолва с пикселем: " + pixelSize.ToString("0.00") + "\" и полем: " + Math.Ceiling(fieldSize*2) + "°");
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.CreateNoWindow = true;
            proc.Start();
            // Logs each output line as it arrives and scans it for the field centre in decimal
            // degrees. The Dec group allows an optional leading minus.
            while (!proc.StandardOutput.EndOfStream)
            {
                string line = proc.StandardOutput.ReadLine();
                logScreen("astrometry.net: " + line);
                Regex r = new Regex(@"Field center: \(RA,Dec\) = \(([0-9.]+), ([-]{0,1}[0-9.]+)\) deg.");
                Match m = r.Match(line);
                if (m.Success)
                {
                    // Drains the remaining output so the process exits on its own instead of being
                    // killed mid-write.
                    proc.StandardOutput.ReadToEnd(); //не прерывается, а спокойно завершается
                    logScreen("astrometry.net: УСПЕХ ресолва: " + m.Groups[1].ToString() + "," + m.Groups[2].ToString());
                    // The solved centre is in degrees. jNow and the hours conversion put it into
                    // the same form used for slews before syncing the mount.
                    Target center = new Target(Convert.ToDouble(m.Groups[1].ToString()), Convert.ToDouble(m.Groups[2].ToString()));
                    Globals.form.buttonStatus(stage, "Уточнение Ок");
                    try
                    {
                        telescope.SyncToCoordinates(center.jNow().getRa() / 360.0 * 24, center.jNow().getDec());
                    }
                    catch (Exception e)
                    {
                        logScreen("Run - Error - Ошибка синхронизации телескопа: " + e.Message);
                        Globals.form.buttonStatus(stage, "Привязка Ошибка");
                        return false;
                    }
                    logScreen("Run - Телескоп синхронизирован по результатам ресолва");
                    Globals.form.buttonStatus(stage, "Привязка Ок");
                    return true;
                }
            }
            return false;
        }
        

        /// <summary>
        /// Turns the cooler on and sets "ccd"/"temp" (default -20). Any exception makes Start
        /// return false before the session begins.
        /// </summary>
        private bool startSetCcdTemp()
        {
            try
            {
                maxim.CoolerOn = true;
                maxim.TemperatureSetpoint = Globals.tune.getInt32("ccd", "temp", -20);
            }
            catch
            {
                logScreen("Start - Error - Не могу включить холодильник");
                return false;
            }
            logScreen("Start - включил холодильник камеры");
            return true;
        }

        /// <summary>
        /// Checks only that each collaborator object exists. PHD also needs its socket and thread,
        /// and FocusMax is required only when focusing is enabled on the form.
        /// </summary>
        private bool startConnect()
        {
            if (cartes == null)
            {
                logScreen("Start - Error - Cartes");
                return false;
            }

            if (telescope == null)
            {
                logScreen("Start - Error - Telescope");
                return false;
            }

            if (phd == null || phd.socket == null || phd.thread == null)
            {
                logScreen("Start - Error - PHD2");
                return false;
            }


            if (maxim == null)
            {
                logScreen("Start - Error - Maxim");
                return false;
            }


            if (Globals.form.isEnabledFocus() && focus == null)
            { 
                logScreen("Start - Error - FocusMax");
                return false;
            }

            logScreen("Start - проверил, что всё подключено");
            return true;
        }

        /// <summary>
        /// Returns null when there is no camera or reading the temperature throws, so a caller can
        /// show it as unavailable.
        /// </summary>
        public double? getCcdTemp()
        {
            if (maxim == null) return null;
            try
            {
                return maxim.Temperature;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The int cast truncates, so a cooler power of 45.7 becomes 45. It returns null under the
        /// same conditions as getCcdTemp.
        /// </summary>
        public int? getCcdPower()
        {
            if (maxim == null) return null;
            try
            {
                return (int)maxim.CoolerPower;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Info level; used for every step a user follows on screen.
        /// </summary>
        private void logScreen(string line)
        {
            Globals.log(Globals.LOG_INFO, line);
        }

        /// <summary>
        /// Debug level; used for settle countdowns, raw exception text and RMS resets.
        /// </summary>
        private void logDebug(String line)
        {
            Globals.log(Globals.LOG_DEBUG, line);
        }
    }
}
