/*
 * Tracks drawing progress as a count of drawn items scaled to a percentage-style value. Each drawn
 * item adds Scale / TotalNumber, the count is clamped to TotalNumber, and the locked update
 * methods return the progress that matches the count they just wrote.
 */
using System;
using ValnoLio.Panorama.Business.Base.Log;

namespace ValnoLio.Panorama.Business.GIS.Core.GisWorkImpl.Component.DrawProgressMonitorImpl
{
    /// <summary>
    /// 绘制进度监视器
    /// 注意：
    /// （1）当前声明只针对非范围图形对象的绘制，（在每次写入图形时计算获取百分比），
    /// 包括注记、点、线等对象。
    /// （2）完成绘制任务的等级采用最大值100表示，在计算百分比后，应在生成完毕后，
    /// 置为100
    /// </summary>
    internal class DrawProgressMonitor : IDrawProgressMonitor
    {
        private object lockobj = new object();

        private long currentNumber = 0;

        /// <summary>
        /// 全图数量
        /// </summary>
        public long TotalNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前生成的数量
        /// </summary>
        public long CurrentNumber
        {
            get
            {
                return currentNumber;
            }
            set
            {
                // Counts above the total are clamped, so progress never passes Scale; negative
                // counts are kept as given.
                if (value > TotalNumber)
                {
                    currentNumber = TotalNumber;
                }
                else
                {
                    currentNumber = value;
                }
            }
        }

        /// <summary>
        /// 当前生成的进度
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                // Rounds count times per-item step with Math.Round's default half-to-even rule:
                // with 40 items and Scale 100 the step is 2.5, three items give 7.5 and report 8,
                // five give 12.5 and report 12.
                decimal curTileProArg = (decimal)CurrentNumber * PreProgress;
                return (int)Math.Round(curTileProArg);
            }
        }

        /// <summary>
        /// 配置当前生成的数量
        /// </summary>
        /// <param name="currentNumber"></param>
        public int SetCurrentNumber(long currentNumber)
        {
            // The lock keeps the write and the progress read together, so concurrent callers each
            // get the progress for their own write.
            lock (lockobj)
            {
                this.CurrentNumber = currentNumber;
                return this.CurrentProgress;
            }
        }

        /// <summary>
        /// 更新当前进度
        /// </summary>
        /// <returns></returns>
        public int UpdateCurrentNumber()
        {
            lock (lockobj)
            {
                this.CurrentNumber += 1;
                return this.CurrentProgress;
            }
        }

        /// <summary>
        /// 每绘制一次的进度
        /// </summary>
        public decimal PreProgress
        {
            get
            {
                // TotalNumber must not be zero; decimal division by zero throws
                // DivideByZeroException.
                return Scale / TotalNumber;
            }
        }

        protected decimal Scale { get; set; }

        /// <summary>
        /// 实例化绘制进度监视器
        /// </summary>
        /// <param name="totalNumber">绘制总数量</param>
        /// <param name="scale">比例值，默认是分为100组</param>
        public DrawProgressMonitor(long totalNumber, decimal scale = 100)
        {
            this.TotalNumber = totalNumber;
            this.Scale = scale;
        }
    }
}
