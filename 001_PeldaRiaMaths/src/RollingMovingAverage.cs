/*
 * Keeps a fixed-size FIFO window of doubles and its mean, updating the mean incrementally on each
 * push or pop instead of re-summing the window. Push fills the window and, once it is full,
 * replaces the oldest value. Pop shrinks the window. LastValue remembers the most recent push so
 * that PushLastValue can repeat it.
 */
using System;
using System.Collections.Generic;
using System.Linq; // For ToList() method

namespace PeldaRia.Maths
{
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// 运行移动平均线计算器。通过常量计数滑动窗口计算平均值、最小和最大信号值。
    /// </summary>
    /// <remarks>
    /// 这种数据结构也被称为“循环缓冲区”、“循环缓冲区”、“循环队列”、“循环FIFO缓冲区”或“循环容器”。
    /// 官方定义：https://en.wikipedia.org/wiki/Circular_buffer
    /// </remarks>
    public class RollingMovingAverage
    {
        /// <summary>
        /// Holds the window oldest first; Buffer copies it into a new list on every read.
        /// </summary>
        readonly Queue<double> values;

        /// <summary> 获取队列的平均值 </summary>
        public double Value { get; private set; }
        
        /// <summary> 获取队列的最后一个值 </summary>
        public double LastValue { get; private set; }
        
        /// <summary> 返回窗口中的所有值 </summary>
        public IReadOnlyList<double> Buffer => values.ToList();

        /// <summary>
        /// 获取缓冲区的大小。
        /// </summary>
        public int Size
        {
            get;
        }

        /// <summary>
        /// 返回缓冲区的实际大小。
        /// </summary>
        /// <remarks>如果还没有看到多个size值，这个值会小一点。</remarks>
        public int CurrentSize => values.Count;

        /// <summary> 初始化 <see cref="RollingMovingAverage"/>类的新实例。 </summary>
        /// <param name="bufferSize">缓冲区大小。</param>
        /// <exception cref="ArgumentException">当大小小于2时。</exception>
        public RollingMovingAverage(int bufferSize)
        {
            if (bufferSize < 2)
            {
                throw new ArgumentException("Parameter winSize must be bigger then 1", nameof(bufferSize));
            }

            Value = 0;
            LastValue = 0;
            Size = bufferSize;
            values = new Queue<double>(bufferSize);
        }

        /// <summary>
        /// 推入一个value.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void Push(double value)
        {
            if (values.Count < Size)
            {
                values.Enqueue(value);
                // While the window is filling, the cumulative-mean update applies: pushing 2 then
                // 4 gives 2, then 2 + (4 − 2)/2 = 3.
                double change = value - Value;
                Value += change / values.Count;
            }
            else
            {
                double first = values.Dequeue();
                values.Enqueue(value);
                // When the window is full, the oldest value leaves as the new one enters, so the
                // mean shifts by their difference over Size. For window [2, 4] with mean 3,
                // pushing 6 gives 3 + (6 − 2)/2 = 5.
                Value += (value - first) / Size;
            }

            LastValue = value;
        }

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// 添加一个LastPushedValue。
        /// </summary>
        /// <returns>如果成功推入则为True，队列为空时为False</returns>
        public bool PushLastValue()
        {
            // Pop does not clear LastValue, so this empty-queue test is what stops a value from
            // being repeated into an emptied window.
            if (values.Count == 0)
            {
                return false;
            }

            Push(LastValue);
            return true;
        }

        /// <summary>
        /// 弹出最旧的值。
        /// </summary>
        /// <remarks>方法为空时不要调用。</remarks>
        public void Pop()
        {
            if (values.Count == 0)
            {
                return;
            }

            double first = values.Dequeue();

            if (values.Count == 0)
            {
                // Reset here rather than divide by a zero count.
                Value = 0;
                return;
            }

            double sub = Value - first;
            // Removing a value moves the mean away from it by the gap over the remaining count.
            // For [2, 4] with mean 3, popping 2 gives 3 + (3 − 2)/1 = 4.
            Value += sub / values.Count;
        }

        public void Clear()
        {
            Value = 0x0;
            LastValue = 0x0;
            values.Clear();
        }
    }
}
