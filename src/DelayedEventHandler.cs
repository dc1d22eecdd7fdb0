using System;
using System.Windows.Forms;

public class DelayedEventHandler
{
    private Timer timer;
    private EventHandler handler;
    /// <summary>
    /// Keeps the sender and arguments from the latest call to Delayed, so the handler gets only the
    /// last values.
    /// </summary>
    private object forwardSender;
    private EventArgs forwardArgs;

    // Публичные свойства
    public int Delay { get { return timer.Interval; } set { timer.Interval = value; } }
    /// <summary>
    /// Each call restarts the timer, so the handler runs only after the delay passes with no new
    /// call.
    /// </summary>
    public EventHandler Delayed { get; private set; }

    // Создание через TimeSpan
    public DelayedEventHandler(TimeSpan delay, EventHandler handler)
        : this((int)delay.TotalMilliseconds, handler)
    { }

    // Создание через миллисекунды
    public DelayedEventHandler(int delayInMilliseconds, EventHandler handler)
    {
        // Настраиваем внутренний таймер
        this.timer = new Timer() { Enabled = false, Interval = delayInMilliseconds };
        // Stopping first makes the handler run once per quiet period instead of on every interval.
        this.timer.Tick += (s, e) => { timer.Stop(); if (handler != null) handler(this.forwardSender, this.forwardArgs); };
        this.handler = handler;
        // Публичный делегат
        this.Delayed = (sender, e) => { forwardSender = sender; forwardArgs = e; timer.Stop(); timer.Start(); };
    }
}
