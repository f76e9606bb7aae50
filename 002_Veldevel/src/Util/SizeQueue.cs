using System.Collections.Generic;
using System.Threading;

namespace Veldevel.Common
{
    /// <summary>
    /// 크기 제한이 있는 블로킹 큐. 가득 차면 Enqueue가, 비어 있으면 Dequeue가 기다린다.
    /// </summary>
    public class SizeQueue<T>
    {
        private readonly Queue<T> queue = new Queue<T>();
        private readonly int maxSize;

        public SizeQueue(int maxSize)
        {
            this.maxSize = maxSize;
        }

        public int Count
        {
            get
            {
                lock (queue)
                {
                    return queue.Count;
                }
            }
        }

        public void Enqueue(T item)
        {
            lock (queue)
            {
                while (queue.Count >= maxSize)
                {
                    Monitor.Wait(queue);
                }
                queue.Enqueue(item);
                if (queue.Count == 1)
                {
                    // 비어 있어 기다리던 Dequeue 깨우기
                    Monitor.PulseAll(queue);
                }
            }
        }

        public T Dequeue()
        {
            lock (queue)
            {
                while (queue.Count == 0)
                {
                    Monitor.Wait(queue);
                }
                T item = queue.Dequeue();
                if (queue.Count == maxSize - 1)
                {
                    // 가득 차서 기다리던 Enqueue 깨우기
                    Monitor.PulseAll(queue);
                }
                return item;
            }
        }
    }
}
