// Stand-in for the platform's own screens that the app pushes (job management, configuration
// selection, GPS, vehicle, light bar and sections setup), and for the interface through which
// the terminal host starts the app. Each is a plain screen that shows its input and goes back.
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Presentation.View
{
    /// <summary>A platform screen that shows its input and goes back.</summary>
    public abstract class TelaDaPlataforma<TIn> : PresentationModelBase<TIn, Void>
    {
        private readonly NavigationController navigationController;

        protected TelaDaPlataforma(NavigationController navigationController)
        {
            this.navigationController = navigationController;
            ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync(this));
        }

        public TIn Entrada { get; private set; }

        public ICommand ComandoVoltar { get; }

        protected override Task OnRunStarting(TIn input)
        {
            Entrada = input;
            return Task.CompletedTask;
        }

        protected override Task OnRunFinishing() => Task.CompletedTask;
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos
{
    /// <summary>What the terminal host calls to start the sprayer app.</summary>
    public interface AplicativoPulverizacao
    {
        Task Iniciar(CancellationToken cancellationToken);
    }

    public enum TipoAplicativo
    {
        Solribex,
        Sprayer,
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo
{
    using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;

    public class ModeloApresentacaoSelecaoConfiguracao : TelaDaPlataforma<TipoAplicativo>
    {
        public ModeloApresentacaoSelecaoConfiguracao(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

    /// <summary>
    /// Lists the jobs, opening with the last one; choosing one by name makes it the screen's output,
    /// handed back when the screen is left. Left without a choice, it hands back null.
    /// </summary>
    public class ModeloApresentacaoGerenciamentoTrabalho : PresentationModelBase<IdentidadeTrabalho, IdentidadeTrabalho>
    {
        private readonly Bus bus;
        private string trabalhoSelecionado;

        public ModeloApresentacaoGerenciamentoTrabalho(Bus bus, NavigationController navigationController)
        {
            this.bus = bus;
            ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync(this));
        }

        public IdentidadeTrabalho UltimoTrabalho { get; private set; }

        public IReadOnlyList<Trabalho> Trabalhos { get; private set; } = Array.Empty<Trabalho>();

        /// <summary>The name of the chosen job.</summary>
        public string TrabalhoSelecionado
        {
            get => trabalhoSelecionado;
            set
            {
                trabalhoSelecionado = value;
                Saida = Trabalhos.FirstOrDefault(t => t.Nome == value)?.Identidade;
                OnPropertyChanged();
            }
        }

        public ICommand ComandoVoltar { get; }

        protected override async Task OnRunStarting(IdentidadeTrabalho input)
        {
            UltimoTrabalho = input;
            Saida = null;
            Trabalhos = await bus.Send(new ObterTrabalhos());
        }

        protected override Task OnRunFinishing() => Task.CompletedTask;
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica
{
    public class ModeloApresentacaoInformacoesGps : TelaDaPlataforma<Void>
    {
        public ModeloApresentacaoInformacoesGps(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }

    public class ModeloApresentacaoConfiguracoesGps : TelaDaPlataforma<Void>
    {
        public ModeloApresentacaoConfiguracoesGps(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }

    public class ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps : TelaDaPlataforma<Void>
    {
        public ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores
{
    using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

    public class ModeloApresentacaoConfiguracaoSecao : TelaDaPlataforma<IdentidadeTipoControlador[]>
    {
        public ModeloApresentacaoConfiguracaoSecao(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }
}

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo
{
    public class ModeloApresentacaoConfiguracaoVeiculoVeiculo : TelaDaPlataforma<Void>
    {
        public ModeloApresentacaoConfiguracaoVeiculoVeiculo(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }

    public class ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo : TelaDaPlataforma<Void>
    {
        public ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo(NavigationController navigationController)
            : base(navigationController)
        {
        }
    }
}
