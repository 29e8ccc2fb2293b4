/*
 * Bundles a cancellation token source, a task and a socket so one pending request can be tracked
 * and stopped through a single object.
 */
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

public class AsyncRequestObject
{
    private CancellationTokenSource m_cancellationTokenSource;
    private Task m_task;
    public CancellationToken cancellationToken
    {
        // The source is created in the constructor, so this token is available from construction,
        // and every copy handed out observes a later Cancel.
        get { return m_cancellationTokenSource.Token; }
    }
    public Task task
    {
        get { return m_task; }
        set { m_task = value; }
    }
    public Socket socket;

    /// <summary>
    /// constructor. generate m_cancellationTokenSource
    /// </summary>
    public AsyncRequestObject()
    {
        m_cancellationTokenSource = new CancellationTokenSource();
    }
    /// <summary>
    /// trigger cancel action event
    /// </summary>
    public void Cancel()
    {
        m_cancellationTokenSource.Cancel();
    }
}
