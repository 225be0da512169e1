/*
 * Drives a menu screen with a back command and four option commands. Each option pushes another
 * screen, built by its own injected factory, onto the navigation controller. The application
 * identity and the controller type identities start from constructor defaults, and the tuple
 * passed when the screen runs replaces them. Only the installation option forwards them, as a new
 * tuple, to the screen it opens. Back pops this screen from the same navigation controller.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesDados;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesInstalacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesManutencao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesOperacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;

public class ModeloApresentacaoTelaSelecaoInstalarSprayer :
    PresentationModelBase<Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>
{
    private readonly NavigationController
        navigationController;

    private readonly
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoInstalacao, Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>,
            Void>> fabricaApresentacaoTelaSelecaoInstalacao;

    private readonly
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoOperacao, Void, Void>>
        fabricaApresentacaoTelaSelecaoOperacao;

    private readonly
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoDados, Void, Void>>
        fabricaApresentacaoTelaSelecaoDados;

    private readonly
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoManutencao, Void, Void>>
        fabricaApresentacaoTelaSelecaoManutencao;

    /// <summary>
    /// Holds the identity forwarded by the installation option. It starts as the sprayer identity
    /// and OnRunStarting overwrites it.
    /// </summary>
    private IdentidadeAplicativo identidadeAplicativo;

    /// <summary>
    /// Forwarded by reference, not copied. The installation screen receives the same array instance
    /// held here, so changes either side makes to its elements are visible to both.
    /// </summary>
    private IdentidadeTipoControlador[] identidadesTiposControlador;

    public ModeloApresentacaoTelaSelecaoInstalarSprayer(NavigationController navigationController,
        Factory<PresenterBase<ModeloApresentacaoTelaSelecaoInstalacao, Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>,
            Void>> fabricaApresentacaoTelaSelecaoInstalacao, Factory<PresenterBase<ModeloApresentacaoTelaSelecaoOperacao, Void, Void>> fabricaApresentacaoTelaSelecaoOperacao, Factory<PresenterBase<ModeloApresentacaoTelaSelecaoDados, Void, Void>> fabricaApresentacaoTelaSelecaoDados, Factory<PresenterBase<ModeloApresentacaoTelaSelecaoManutencao, Void, Void>> fabricaApresentacaoTelaSelecaoManutencao)
    {
        this.navigationController = navigationController;
        this.fabricaApresentacaoTelaSelecaoInstalacao = fabricaApresentacaoTelaSelecaoInstalacao;
        this.fabricaApresentacaoTelaSelecaoOperacao = fabricaApresentacaoTelaSelecaoOperacao;
        this.fabricaApresentacaoTelaSelecaoDados = fabricaApresentacaoTelaSelecaoDados;
        this.fabricaApresentacaoTelaSelecaoManutencao = fabricaApresentacaoTelaSelecaoManutencao;

        // Each command is created once here and wraps a parameterless handler. Each command setter
        // calls OnPropertyChanged only when the new value differs, so assigning the same command
        // again gives no notification.
        ComandoVoltar = new SynchronizedCommand(Voltar);
        BtnOpcaoInstalacao = new SynchronizedCommand(FuncaoBtnOpcaoInstalacao);
        BtnOpcaoOperacao = new SynchronizedCommand(FuncaoBtnOpcaoOperacao);
        BtnOpcaoManutencao = new SynchronizedCommand(FuncaoBtnOpcaoManutencao);
        BtnOpcaoDados = new SynchronizedCommand(FuncaoBtnOpcaoDados);

        identidadeAplicativo = FabricaIdentidadeAplicativo.Sprayer;
        // This default pair stays until OnRunStarting replaces it: a pulverizacao type with the
        // value 2 and a veiculo type with the value 1.
        identidadesTiposControlador = new[] {
            new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, 2),
            new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1)
        };
    }

    private ICommand comandoVoltar;

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            // Equals compares the command references unless the command type overrides it, so the
            // notification below fires only for a different command object. The other command
            // setters follow the same rule.
            if (Equals(comandoVoltar, value)) return;
            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    private ICommand btnOpcaoInstalacao;

    public ICommand BtnOpcaoInstalacao
    {
        get => btnOpcaoInstalacao;
        set
        {
            if (Equals(btnOpcaoInstalacao, value)) return;
            btnOpcaoInstalacao = value;
            OnPropertyChanged(nameof(BtnOpcaoInstalacao));
        }
    }

    private ICommand btnOpcaoOperacao;

    public ICommand BtnOpcaoOperacao
    {
        get => btnOpcaoOperacao;
        set
        {
            if (Equals(btnOpcaoOperacao, value)) return;
            btnOpcaoOperacao = value;
            OnPropertyChanged(nameof(BtnOpcaoOperacao));
        }
    }

    private ICommand btnOpcaoManutencao;

    public ICommand BtnOpcaoManutencao
    {
        get => btnOpcaoManutencao;
        set
        {
            if (Equals(btnOpcaoManutencao, value)) return;
            btnOpcaoManutencao = value;
            OnPropertyChanged(nameof(BtnOpcaoManutencao));
        }
    }

    private ICommand btnOpcaoDados;

    public ICommand BtnOpcaoDados
    {
        get => btnOpcaoDados;
        set
        {
            if (Equals(btnOpcaoDados, value)) return;
            btnOpcaoDados = value;
            OnPropertyChanged(nameof(BtnOpcaoDados));
        }
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]> input)
    {
        // A null input tuple throws here when Item1 is read. A null Item2 is stored as is and
        // later forwarded unchanged.
        identidadeAplicativo = input.Item1;
        identidadesTiposControlador = input.Item2;
        return Task.CompletedTask;
    }

    private async void Voltar()
    {
        // Pops this model from the navigation controller. Like the option handlers, it awaits the
        // call through WithSync and returns nothing to the command that invoked it.
        await navigationController.PopAsync(this).WithSync();
    }

    private async void FuncaoBtnOpcaoInstalacao()
    {
        // This is the only option that passes input. The tuple is built from the current fields at
        // click time, so the values set by the latest OnRunStarting are the ones sent.
        await navigationController.PushAsync(
            fabricaApresentacaoTelaSelecaoInstalacao.Create(),
            new Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>(identidadeAplicativo, identidadesTiposControlador)).WithSync();
    }

    private async void FuncaoBtnOpcaoOperacao()
    {
        // The operation, maintenance and data options push their screens with no input, so those
        // screens do not receive the identities held here.
        await navigationController.PushAsync(
            fabricaApresentacaoTelaSelecaoOperacao.Create()).WithSync();
    }

    private async void FuncaoBtnOpcaoManutencao()
    {
        await navigationController.PushAsync(
            fabricaApresentacaoTelaSelecaoManutencao.Create()).WithSync();
    }

    private async void FuncaoBtnOpcaoDados()
    {
        await navigationController.PushAsync(
            fabricaApresentacaoTelaSelecaoDados.Create()).WithSync();
    }
}
