using System.Windows.Input;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Simulacao;
using Solribex.Presentation.View;
using Xunit;

namespace Solribex.Aplicacao.Pulverizacao.Testes;

/// <summary>
/// Starts the app as the terminal does: the stand-ins seeded from the default data file, the
/// composition root, and the UI thread run by the test until all the work it started is done.
/// </summary>
internal sealed class AplicativoEmTeste
{

    private AplicativoEmTeste(Action<DadosDaMaquina> ajustar)
    {
        Dados = DadosDaMaquina.Carregar(Path.Combine(AppContext.BaseDirectory, "dados-maquina.json"));
        ajustar?.Invoke(Dados);
        Maquina = new MaquinaSimulada(Dados);
        Dialogo = new MessageDialog(TextWriter.Null);
        var openFileDialog = new OpenFileDialog(_ => Task.FromResult(Caminhos.Count > 0 ? Caminhos.Dequeue() : string.Empty));
        Rodar(() => Execucao = ComposicaoAplicativoPulverizacao.Criar(Maquina.Bus, Dialogo, Navegacao, openFileDialog, Contexto,
            Maquina.ControladorPulverizacao, Maquina.ControladorVeiculo, Maquina.MonitorDispositivos).Iniciar(default));
    }

    public DadosDaMaquina Dados { get; }
    public MaquinaSimulada Maquina { get; }
    public NavigationController Navegacao { get; } = new();
    public MessageDialog Dialogo { get; }
    public DespachanteDeInterface Contexto { get; } = new();

    /// <summary>The paths the file dialog answers with, in order; empty once used up.</summary>
    public Queue<string> Caminhos { get; } = new();

    /// <summary>The task of Iniciar, which ends when the home screen is popped.</summary>
    public Task Execucao { get; private set; }

    public PresentationModelBase Topo => Navegacao.Topo;

    public static AplicativoEmTeste Iniciar(Action<DadosDaMaquina> ajustar = null) => new(ajustar);

    public T Tela<T>() => Assert.IsType<T>(Topo);

    public void Rodar(Action acao) => Contexto.ExecutarAteOcioso(acao);

    /// <summary>Taps each named command of the screen on top, in order.</summary>
    public AplicativoEmTeste Tocar(params string[] comandos)
    {
        foreach (var comando in comandos)
        {
            var tela = Topo;
            Rodar(() => ((ICommand)tela.GetType().GetProperty(comando)!.GetValue(tela)).Execute(null));
        }

        return this;
    }

    /// <summary>Starts a job from the home screen, choosing it in job management.</summary>
    public AplicativoEmTeste IniciarTrabalho(string trabalho = "Soja Talhao 12")
    {
        Tocar("BtnNavegacao");
        Tela<ModeloApresentacaoGerenciamentoTrabalho>().TrabalhoSelecionado = trabalho;
        return Tocar("ComandoVoltar");
    }

    /// <summary>The terminal's back key: pops the screen on top.</summary>
    public AplicativoEmTeste Voltar()
    {
        var tela = Topo;
        Rodar(() => Navegacao.PopAsync(tela));
        return this;
    }

    /// <summary>Taps a command of the screen on top and checks the screen it opens; back returns.</summary>
    public void AbreEVolta<T>(string comando, string voltar = "ComandoVoltar")
    {
        var origem = Topo;
        Tocar(comando);
        Tela<T>();
        Tocar(voltar);
        Assert.Same(origem, Topo);
    }
}
