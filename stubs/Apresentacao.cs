// Stand-in for the terminal platform's presentation framework: screen models, presenters, factories,
// the navigation stack, synchronized commands, dialogs and the task helpers the screens await with.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Solribex.Presentation.View
{
    /// <summary>Severity of a dialog message.</summary>
    public enum EventLevel
    {
        Information,
        Warning,
        Error,
    }

    /// <summary>
    /// Untyped side of every screen model, which the navigation stack starts and finishes.
    /// </summary>
    public abstract class PresentationModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal abstract Task Iniciar(object entrada);

        internal abstract Task Finalizar();

        internal abstract object SaidaNaoTipada { get; }

        /// <summary>A disposed model notifies no one any more.</summary>
        public virtual void Dispose()
        {
            PropertyChanged = null;
        }
    }

    /// <summary>A screen model that takes <typeparamref name="TIn"/> when it starts and returns <typeparamref name="TOut"/> when it leaves.</summary>
    public abstract class PresentationModelBase<TIn, TOut> : PresentationModelBase
    {
        /// <summary>What the screen hands back to the one that pushed it when it is popped.</summary>
        protected TOut Saida { get; set; }

        protected abstract Task OnRunStarting(TIn input);

        protected abstract Task OnRunFinishing();

        internal override Task Iniciar(object entrada) => OnRunStarting((TIn)entrada);

        internal override Task Finalizar() => OnRunFinishing();

        internal override object SaidaNaoTipada => Saida;
    }

    /// <summary>Wraps one screen model for the navigation stack.</summary>
    public class PresenterBase<TModel, TIn, TOut>
        where TModel : PresentationModelBase<TIn, TOut>
    {
        public PresenterBase(TModel model)
        {
            Model = model;
        }

        public TModel Model { get; }
    }

    /// <summary>Creates a new <typeparamref name="T"/> from a delegate on every call.</summary>
    public class Factory<T>
    {
        private readonly Func<T> criar;

        public Factory(Func<T> criar)
        {
            this.criar = criar;
        }

        public T Create() => criar();
    }

    /// <summary>
    /// The screen stack. A push shows the screen on top and starts it; the task it returns ends when
    /// that screen is popped, with the screen's output.
    /// </summary>
    public class NavigationController
    {
        private readonly object trava = new();
        private readonly List<(PresentationModelBase Modelo, TaskCompletionSource<object> Fim)> pilha = new();

        /// <summary>The screen on top, or null when the stack is empty.</summary>
        public PresentationModelBase Topo
        {
            get
            {
                lock (trava)
                {
                    return pilha.Count == 0 ? null : pilha[^1].Modelo;
                }
            }
        }

        /// <summary>The screens from the bottom up.</summary>
        public IReadOnlyList<PresentationModelBase> Telas
        {
            get
            {
                lock (trava)
                {
                    return pilha.Select(x => x.Modelo).ToList();
                }
            }
        }

        public Task PushAsync<TModel>(PresenterBase<TModel, Void, Void> presenter)
            where TModel : PresentationModelBase<Void, Void>
        {
            return Empilhar(presenter.Model, default(Void));
        }

        public Task PushAsync<TModel, TIn>(PresenterBase<TModel, TIn, Void> presenter, TIn input)
            where TModel : PresentationModelBase<TIn, Void>
        {
            return Empilhar(presenter.Model, input);
        }

        public async Task<TOut> PushAsync<TModel, TIn, TOut>(PresenterBase<TModel, TIn, TOut> presenter, TIn input)
            where TModel : PresentationModelBase<TIn, TOut>
        {
            return (TOut)await Empilhar(presenter.Model, input);
        }

        /// <summary>Finishes and removes the screen of this model; nothing happens when it is not on the stack.</summary>
        public async Task PopAsync(PresentationModelBase model)
        {
            TaskCompletionSource<object> fim;
            lock (trava)
            {
                var indice = pilha.FindLastIndex(x => ReferenceEquals(x.Modelo, model));
                if (indice < 0)
                {
                    return;
                }

                fim = pilha[indice].Fim;
                pilha.RemoveAt(indice);
            }

            await model.Finalizar();
            fim.TrySetResult(model.SaidaNaoTipada);
        }

        private async Task<object> Empilhar(PresentationModelBase modelo, object entrada)
        {
            var fim = new TaskCompletionSource<object>();
            lock (trava)
            {
                pilha.Add((modelo, fim));
            }

            await modelo.Iniciar(entrada);
            return await fim.Task;
        }
    }

    /// <summary>Shows a message to the operator; the stand-in writes it out and keeps it.</summary>
    public class MessageDialog
    {
        private readonly TextWriter saida;

        public MessageDialog(TextWriter saida)
        {
            this.saida = saida;
        }

        /// <summary>Every message shown, as "title: text" or the text alone.</summary>
        public List<string> Mostradas { get; } = new();

        public Task ShowAsync(string mensagem, string titulo = null, EventLevel nivel = EventLevel.Information)
        {
            var texto = titulo == null ? mensagem : $"{titulo}: {mensagem}";
            Mostradas.Add(texto);
            saida.WriteLine($"[MessageDialog {nivel}] {texto}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Lets the operator pick files. The stand-in asks a delegate for a path; an empty answer picks
    /// nothing. Each file is returned under its name, opened for reading.
    /// </summary>
    public class OpenFileDialog
    {
        private readonly Func<string[], Task<string>> pedirCaminho;

        public OpenFileDialog(Func<string[], Task<string>> pedirCaminho)
        {
            this.pedirCaminho = pedirCaminho;
        }

        public async Task<Dictionary<string, Stream>> OpenAsync(bool multiSelect, string[] extensoes)
        {
            var caminho = await pedirCaminho(extensoes);
            var arquivos = new Dictionary<string, Stream>();
            if (!string.IsNullOrWhiteSpace(caminho))
            {
                arquivos[Path.GetFileName(caminho)] = File.OpenRead(caminho);
            }

            return arquivos;
        }
    }

    /// <summary>Where a command runs its handler.</summary>
    public enum SynchronizationBehavior
    {
        /// <summary>On the context the command was created on.</summary>
        AsOriginalThreadContext,
        /// <summary>At once, on the caller; the handler awaits on its own.</summary>
        Asynchronous,
        /// <summary>Queued on the context the command was created on.</summary>
        BeginInvoke,
        /// <summary>On a thread-pool thread.</summary>
        ThreadPool,
        /// <summary>At once, as the pointer is pressed.</summary>
        POINTER_PRESSED,
    }

    /// <summary>
    /// A command over an action or an asynchronous handler. While a run has not finished, Execute is
    /// ignored.
    /// </summary>
    public class SynchronizedCommand : ICommand
    {
        private readonly Func<Task> executar;
        private readonly SynchronizationBehavior comportamento;
        private readonly bool podeExecutar;
        private readonly SynchronizationContext contextoOriginal;
        private int emExecucao;

        public SynchronizedCommand(Action acao)
            : this(acao, SynchronizationBehavior.Asynchronous, true)
        {
        }

        public SynchronizedCommand(Func<Task> tarefa)
            : this(tarefa, SynchronizationBehavior.Asynchronous, true)
        {
        }

        public SynchronizedCommand(Action acao, SynchronizationBehavior comportamento, bool podeExecutar)
            : this(() =>
            {
                acao();
                return Task.CompletedTask;
            }, comportamento, podeExecutar)
        {
        }

        public SynchronizedCommand(Func<Task> tarefa, SynchronizationBehavior comportamento, bool podeExecutar)
        {
            executar = tarefa;
            this.comportamento = comportamento;
            this.podeExecutar = podeExecutar;
            contextoOriginal = SynchronizationContext.Current;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => podeExecutar && emExecucao == 0;

        public void Execute(object parameter)
        {
            if (!podeExecutar || Interlocked.Exchange(ref emExecucao, 1) == 1)
            {
                return;
            }

            CanExecuteChanged?.Invoke(this, EventArgs.Empty);

            switch (comportamento)
            {
                case SynchronizationBehavior.ThreadPool:
                    var despachante = SynchronizationContext.Current as DespachanteDeInterface;
                    if (despachante != null)
                    {
                        despachante.EmSegundoPlano(Rodar);
                    }
                    else
                    {
                        Task.Run(Rodar);
                    }

                    break;
                case SynchronizationBehavior.BeginInvoke when contextoOriginal != null:
                    contextoOriginal.Post(_ => Rodar(), null);
                    break;
                case SynchronizationBehavior.AsOriginalThreadContext when contextoOriginal != null
                                                                        && SynchronizationContext.Current != contextoOriginal:
                    contextoOriginal.Send(_ => Rodar(), null);
                    break;
                default:
                    Rodar();
                    break;
            }
        }

        private async void Rodar()
        {
            try
            {
                await executar();
            }
            finally
            {
                Interlocked.Exchange(ref emExecucao, 0);
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Stand-in for the terminal's UI thread: a queue of work run on one thread, which also tells when
    /// everything that was started has finished.
    /// </summary>
    public sealed class DespachanteDeInterface : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback Acao, object Estado)> fila = new();
        private int emSegundoPlano;
        private Thread thread;

        public override void Post(SendOrPostCallback d, object state) => fila.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread)
            {
                d(state);
                return;
            }

            using var feito = new ManualResetEventSlim();
            Post(s =>
            {
                try
                {
                    d(s);
                }
                finally
                {
                    feito.Set();
                }
            }, state);
            feito.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs <paramref name="acao"/> on a thread-pool thread, counted as work in progress.</summary>
        public void EmSegundoPlano(Action acao)
        {
            Interlocked.Increment(ref emSegundoPlano);
            Task.Run(() =>
            {
                try
                {
                    acao();
                }
                finally
                {
                    Interlocked.Decrement(ref emSegundoPlano);
                    Post(_ => { }, null);
                }
            });
        }

        /// <summary>
        /// Makes the calling thread the UI thread, runs <paramref name="acao"/> on it, then the work it
        /// queued, until nothing is queued or running in the background; then the thread's context is
        /// given back.
        /// </summary>
        public void ExecutarAteOcioso(Action acao)
        {
            var anterior = Current;
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            try
            {
                acao();
                while (fila.Count > 0 || Volatile.Read(ref emSegundoPlano) > 0)
                {
                    var item = fila.Take();
                    item.Acao(item.Estado);
                }
            }
            finally
            {
                SetSynchronizationContext(anterior);
            }
        }

        /// <summary>
        /// Makes the calling thread the UI thread and runs queued work until <paramref name="parar"/>
        /// is cancelled; <paramref name="aoFicarOcioso"/> runs each time the queue empties with nothing
        /// in the background.
        /// </summary>
        public void Rodar(Action aoFicarOcioso, CancellationToken parar)
        {
            thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            try
            {
                while (true)
                {
                    var item = fila.Take(parar);
                    try
                    {
                        item.Acao(item.Estado);
                    }
                    catch (Exception erro) when (erro is not OperationCanceledException)
                    {
                        Console.Error.WriteLine(erro);
                    }

                    if (fila.Count == 0 && Volatile.Read(ref emSegundoPlano) == 0)
                    {
                        aoFicarOcioso();
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}

namespace Solribex.Presentation.View.UseCase
{
    /// <summary>How the screens await: on the captured context (WithSync) or off it (NoSync).</summary>
    public static class SolribexExtensions
    {
        public static ConfiguredTaskAwaitable WithSync(this Task task) => task.ConfigureAwait(true);

        public static ConfiguredTaskAwaitable<T> WithSync<T>(this Task<T> task) => task.ConfigureAwait(true);

        public static ConfiguredTaskAwaitable NoSync(this Task task) => task.ConfigureAwait(false);

        public static ConfiguredTaskAwaitable<T> NoSync<T>(this Task<T> task) => task.ConfigureAwait(false);
    }
}

namespace Solribex.Threading
{
    /// <summary>Moves the awaiting method onto a given synchronization context.</summary>
    public static class ContextSwitcher
    {
        public static ContextoAguardavel SwitchTo(SynchronizationContext contexto) => new(contexto);

        public readonly struct ContextoAguardavel : INotifyCompletion
        {
            private readonly SynchronizationContext contexto;

            public ContextoAguardavel(SynchronizationContext contexto)
            {
                this.contexto = contexto;
            }

            public ContextoAguardavel GetAwaiter() => this;

            public bool IsCompleted => contexto == null || SynchronizationContext.Current == contexto;

            public void OnCompleted(Action continuation)
            {
                contexto.Post(_ => continuation(), null);
            }

            public void GetResult()
            {
            }
        }
    }
}
