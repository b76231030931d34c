/*
 * Downloads map tiles for a WGS84 range across a span of zoom levels by splitting each level's
 * tiles into batches, each run by its own GoogleMapWorkItem, and can then download again the tiles
 * that failed. Start arms the first timer, whose tick works out each level's tiles, splits them
 * and passes every batch to AddWorkItem, which accepts a batch only while fewer than WorkItemCount
 * items are live. Finished items are removed inside AddWorkItem and their lost tiles are gathered
 * into ErrorTiles, as are the losses of items dropped by ClearWorkItems. StartReDownload arms the
 * second timer, whose tick groups ErrorTiles by zoom and queues them again the same way. Both
 * ticks hold lockHelper, so a download pass and a re-download pass never run at the same time.
 */
using ValnoLio.Frameworks.Collections;
using ValnoLio.Frameworks.Commons.Delegates;
using ValnoLio.Frameworks.Commons.Interfaces;
using ValnoLio.Frameworks.Logger;
using ValnoLio.Frameworks.Threading.Timer;
using ValnoLio.Panorama.Business.Base.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValnoLio.Panorama.Business.GIS.SatellitePicture.DownloadService
{
    /// <summary>
    /// Google瓦块图转换服务
    /// </summary>
    public class GoogleMapService : IService
    {
        #region member

        /// <summary>
        /// Raised with this service as sender for every message a live work item reports, relayed
        /// through googleMapWorkItem_OnMessage.
        /// </summary>
        public event OnMessageHandler OnMessage;
        /// <summary>
        /// Held for the whole of each tick of either timer, so the initial download and the
        /// re-download never interleave.
        /// </summary>
        private object lockHelper = new object();
        /// <summary>
        /// Drives the initial download pass, and IsActive reports only this timer.
        /// </summary>
        private ITimer timer = new ThreadTimer(1);
        /// <summary>
        /// Drives the re-download pass over ErrorTiles; only StartReDownload and StopReDownload
        /// check its state.
        /// </summary>
        private ITimer timer2 = new ThreadTimer(1);
        /// <summary>
        /// Live work items. The list instance is its own lock, and where both locks are held it is
        /// always taken before ErrorTiles.
        /// </summary>
        private List<GoogleMapWorkItem> googleMapWorkItems = new List<GoogleMapWorkItem>();
        /// <summary>
        /// Tiles lost by finished or dropped work items, kept free of duplicates; the list instance
        /// is used as its lock.
        /// </summary>
        private List<TileInfo> errorTiles = new List<TileInfo>();

        #endregion member

        #region .ctor

        /// <summary>
        /// Handlers are attached here, but no download runs until Start or StartReDownload is
        /// called.
        /// </summary>
        public GoogleMapService(DownloadParam downloadParam)
        {
            this.DownloadParam = downloadParam;
            timer.Tick += timer_Tick;
            timer2.Tick += timer2_Tick;

            Initialize();
        }

        #endregion .ctor

        #region property

        /// <summary>
        /// True only while the initial download timer runs; a running re-download does not count.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return timer.IsActive;
            }
        }

        public string Name { get; set; }

        public List<TileInfo> ErrorTiles
        {
            get
            {
                return errorTiles;
            }

            set
            {
                // Other members lock on the list instance itself, so a list set here becomes the
                // lock object from then on.
                errorTiles = value;
            }
        }

        private DownloadParam DownloadParam { get; set; }

        private List<GoogleMapWorkItem> GoogleMapWorkItems
        {
            get
            {
                return googleMapWorkItems;
            }

            set
            {
                googleMapWorkItems = value;
            }
        }

        #endregion property

        #region public method

        /// <summary>
        /// 获取下载服务工作项的进度信息
        /// </summary>
        /// <returns></returns>
        public DataSourceList<GoogleMapWorkItemInfo> GetGoogleMapWorkItemInfos()
        {
            // Filled under the work item lock so all counts come from one consistent set of items;
            // callers get a new list, not GoogleMapWorkItems.
            DataSourceList<GoogleMapWorkItemInfo> itemInfos = new DataSourceList<GoogleMapWorkItemInfo>();
            lock (GoogleMapWorkItems)
            {
                foreach (var item in GoogleMapWorkItems)
                {
                    itemInfos.Add(CreateItemInfo(item));
                }
            }

            return itemInfos;
        }

        #endregion public method

        #region interface method

        public void Dispose()
        {
            Stop();
        }

        public void Initialize()
        {
        }

        public void Start()
        {
            // ClearWorkItems runs first and moves earlier losses into ErrorTiles, which
            // ClearErrorTiles then empties, so a fresh run begins with no recorded failures.
            if (!IsActive)
            {
                ClearWorkItems();
                ClearErrorTiles();
                timer.Start();
            }
        }

        public void Stop()
        {
            if (IsActive)
            {
                // After the abort, ClearWorkItems keeps the live items' losses in ErrorTiles,
                // where StartReDownload can pick them up.
                timer.Abort();
                ClearWorkItems();
            }
        }

        #endregion interface method

        #region private method

        public void StartReDownload()
        {
            if (!timer2.IsActive)
            {
                // The losses of items still present are moved into ErrorTiles here, before the
                // re-download tick reads that list.
                ClearWorkItems();
                timer2.Start();
            }
        }

        public void StopReDownload()
        {
            if (timer2.IsActive)
            {
                timer2.Abort();
                ClearWorkItems();
            }
        }

        /// <summary>
        /// 清除下载项
        /// </summary>
        private void ClearWorkItems()
        {
            lock (GoogleMapWorkItems)
            {
                foreach (var item in GoogleMapWorkItems)
                {
                    lock (ErrorTiles)
                    {
                        // Losses already in ErrorTiles are skipped, and they are merged before the
                        // item is disposed, so a dropped item's failures remain for re-download.
                        ErrorTiles.AddRange(item.Losses.ToArray().Where(loss => !ErrorTiles.Contains(loss)).ToList());
                    }
                    item.Dispose();
                }
                GoogleMapWorkItems.Clear();
            }
        }

        private void ClearErrorTiles()
        {
            lock (ErrorTiles)
            {
                ErrorTiles.Clear();
            }
        }

        private void timer2_Tick(object sender, TickEventEventArgs e)
        {
            lock (lockHelper)
            {
                try
                {
                    #region run

                    //根据级别进行分组
                    IEnumerable<IGrouping<int, TileInfo>> groups = null;
                    lock (ErrorTiles)
                    {
                        // Grouped by zoom because each work item is created for a single zoom
                        // level.
                        groups = ErrorTiles.GroupBy(t => t.Zoom);
                    }

                    foreach (var group in groups)
                    {
                        var list = group.ToList();
                        bool isAdded = false;
                        // Polls every 10 ms until AddWorkItem finds a free slot; each zoom group
                        // goes into one work item however many tiles it holds.
                        while (!isAdded)
                        {
                            isAdded = this.AddWorkItem(group.Key, list);
                            if (!isAdded)
                                System.Threading.Thread.Sleep(10);
                        }

                        // Tiles are removed only after their work item is accepted; if that item
                        // loses them again, AddWorkItem or ClearWorkItems puts them back.
                        lock (ErrorTiles)
                        {
                            foreach (var item in list)
                            {
                                ErrorTiles.Remove(item);
                            }
                        }
                    }

                    // The tick stops its own timer, so each StartReDownload call gives a single
                    // pass.
                    timer2.Abort();

                    #endregion run
                }
                catch (Exception ex)
                {
                    // A ThreadAbortException comes from aborting the running thread, so it ends
                    // the tick without a log entry; any other error is logged and ends the pass.
                    if (ex is System.Threading.ThreadAbortException)
                        return;

                    GisLog.Logger.Error("补下线程出错", ex);
                }
            }
        }

        private void timer_Tick(object sender, TickEventEventArgs e)
        {
            lock (lockHelper)
            {
                try
                {
                    #region run

                    for (int zoom = this.DownloadParam.MinZoom; zoom <= this.DownloadParam.MaxZoom; zoom++)
                    {
                        // Tiles covering the range at this zoom; a null result skips the level.
                        var list = EarthMercator.Wgs84RangeToGooogleTiles(this.DownloadParam.WGS84DatumRange, zoom);

                        if (list != null)
                        {
                            // Example: 10 tiles with WorkItemCount 3 gives m = 3, so batches hold
                            // tiles 0–2, 3–5 and, as the last batch takes the remainder, 6–9. A
                            // WorkItemCount of zero makes the division throw, and the catch below
                            // logs it.
                            if (list.Count >= this.DownloadParam.WorkItemCount)
                            {
                                int m = list.Count / this.DownloadParam.WorkItemCount;
                                for (int j = 0; j < this.DownloadParam.WorkItemCount; j++)
                                {
                                    List<TileInfo> list1 = new List<TileInfo>();
                                    if (j == this.DownloadParam.WorkItemCount - 1)
                                    {
                                        TileInfo[] list2 = new TileInfo[list.Count - m * j];
                                        list.CopyTo(m * j, list2, 0, list.Count - m * j);
                                        list1.AddRange(list2);
                                    }
                                    else
                                    {
                                        TileInfo[] list2 = new TileInfo[m];
                                        list.CopyTo(m * j, list2, 0, m);
                                        list1.AddRange(list2);
                                    }

                                    bool isAdded = false;
                                    while (!isAdded)
                                    {
                                        isAdded = this.AddWorkItem(zoom, list1);
                                        if (!isAdded)
                                            System.Threading.Thread.Sleep(10);
                                    }
                                }
                            }
                            else
                            {
                                // With fewer tiles than WorkItemCount, for example 2 tiles and a
                                // count of 3, each tile becomes its own work item.
                                foreach (var item in list)
                                {
                                    bool isAdded = false;
                                    while (!isAdded)
                                    {
                                        isAdded = this.AddWorkItem(zoom, new List<TileInfo>() { item });
                                        if (!isAdded)
                                            System.Threading.Thread.Sleep(10);
                                    }
                                }
                            }
                        }

                        System.Threading.Thread.Sleep(10);
                    }

                    // The tick stops its own timer once every zoom level is queued, so each Start
                    // gives one pass.
                    timer.Abort();

                    #endregion run
                }
                catch (Exception ex)
                {
                    if (ex is System.Threading.ThreadAbortException)
                        return;

                    GisLog.Logger.Error("执行下载任务时出错", ex);
                }
            }
        }

        #region private method

        /// <summary>
        /// 添加工作项
        /// </summary>
        /// <returns></returns>
        private bool AddWorkItem(int zoom, List<TileInfo> tileInfos)
        {
            bool isSuccessful = false;
            lock (GoogleMapWorkItems)
            {
                //完成的下载项处理
                for (int i = GoogleMapWorkItems.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        var item = GoogleMapWorkItems[i];
                        if (item.IsSuccessful)
                        {
                            if (item.Losses.Count > 0)
                            {
                                foreach (var loss in item.Losses)
                                {
                                    if (!ErrorTiles.Contains(loss))
                                    {
                                        lock (ErrorTiles)
                                        {
                                            // Checked again inside the lock so the same tile
                                            // cannot be added twice.
                                            if (!ErrorTiles.Contains(loss))
                                            {
                                                this.ErrorTiles.Add(loss);
                                            }
                                        }
                                    }
                                }
                            }
                            item.Dispose();
                            item.OnMessage -= googleMapWorkItem_OnMessage;
                            GoogleMapWorkItems.Remove(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error on one item is logged and the loop carries on with the others,
                        // leaving that item in the list.
                        GisLog.Logger.Error("添加工作项时出错！", ex);
                    }
                }

                //添加工作项
                if (GoogleMapWorkItems.Count < this.DownloadParam.WorkItemCount)
                {

                    // SkipCount is passed only to work items of MinZoom; items at every other zoom
                    // get 0.
                    var workItem = new GoogleMapWorkItem(tileInfos, zoom,
                        this.DownloadParam.RetryCount
                        , this.DownloadParam.DownloadInterval
                        , this.DownloadParam.GoogleVersion
                        , this.DownloadParam.SaveType
                        , this.DownloadParam.SavePath
                        , zoom == this.DownloadParam.MinZoom ? this.DownloadParam.SkipCount : 0
                        , this.DownloadParam.IsOverwrite
                        );
                    workItem.OnMessage += googleMapWorkItem_OnMessage;
                    GoogleMapWorkItems.Add(workItem);
                    // Started while the lock is still held, immediately after it joins the list.
                    workItem.Start();

                    isSuccessful = true;
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// 创建工作项进度信息
        /// </summary>
        /// <param name="workItem"></param>
        /// <returns></returns>
        private GoogleMapWorkItemInfo CreateItemInfo(GoogleMapWorkItem workItem)
        {
            GoogleMapWorkItemInfo itemInfo = new GoogleMapWorkItemInfo();
            itemInfo.AllTiles = workItem.AllTiles.Count;
            itemInfo.Losses = workItem.Losses.Count;
            itemInfo.Name = workItem.Name;
            itemInfo.Successfuls = workItem.Successfuls.Count;
            itemInfo.Zoom = workItem.Zoom;
            // Counts lost tiles as done. Example: AllTiles 200, Successfuls 120 and Losses 30 give
            // 150 / 200 × 100 = 75; an item with no tiles reports 100.
            itemInfo.Progress = itemInfo.AllTiles == 0 ? 100 : (int)(((decimal)(itemInfo.Successfuls + itemInfo.Losses) / (decimal)itemInfo.AllTiles) * 100);

            return itemInfo;
        }

        private void googleMapWorkItem_OnMessage(object sender, OnMessageEventArgs e)
        {
            // The work item's sender is replaced with this service, so subscribers see one source
            // for all items.
            if (OnMessage != null)
                OnMessage(this, e);
        }

        #endregion private method

        #endregion private method
    }
}
