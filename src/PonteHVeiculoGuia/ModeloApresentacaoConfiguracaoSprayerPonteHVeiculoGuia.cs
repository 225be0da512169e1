/*
 * Screen model bound by a view. The navigation stack starts it with the device session, which it
 * keeps in a change-notifying property. Four commands each push a screen newly made by their
 * factory, and a fifth pops this one. Every property setter skips equal values, so the view is
 * notified only on real changes.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia.ModuloPrincipal;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

/// <summary>
/// Menu screen of the H-bridge sprayer with a guided vehicle, opened by the sprayer selector with
/// the device session. Each button pushes a newly created screen; back pops this one.
/// </summary>
public class ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia : PresentationModelBase<SessaoDoDispositivo, Void>
{
    private readonly NavigationController navigationController;

    /// <summary>
    /// Create is called on every press, so opening the same screen twice gives two separate models.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia, Void, Void>>
        fabricaApresentacaoNavegacao;

    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoSistemaStatusPonteHVeiculoGuia, Void, Void>>
        fabricaApresentacaoSistemaStatus;

    private readonly Factory<PresenterBase<ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia, Void, Void>>
        fabricaApresentacaoConfiguracaoBicos;

    private readonly Factory<PresenterBase<ModeloApresentacaoSprayerPonteHVeiculoGuia, Void, Void>>
        fabricaApresentacaoModuloPrincipal;

    /// <summary>
    /// Null until OnRunStarting runs; set only through the private setter.
    /// </summary>
    private SessaoDoDispositivo sessaoDoDispositivo;
    private ICommand comandoVoltar;
    private ICommand comandoNavegacao;
    private ICommand comandoSistemaStatus;
    private ICommand comandoConfiguracaoBicos;
    private ICommand comandoModuloPrincipal;

    public ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia(NavigationController navigationController,
        Factory<PresenterBase<ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoNavegacao,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoSistemaStatusPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoSistemaStatus,
        Factory<PresenterBase<ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoConfiguracaoBicos,
        Factory<PresenterBase<ModeloApresentacaoSprayerPonteHVeiculoGuia, Void, Void>>
            fabricaApresentacaoModuloPrincipal)
    {
        this.navigationController = navigationController;
        this.fabricaApresentacaoNavegacao = fabricaApresentacaoNavegacao;
        this.fabricaApresentacaoSistemaStatus = fabricaApresentacaoSistemaStatus;
        this.fabricaApresentacaoConfiguracaoBicos = fabricaApresentacaoConfiguracaoBicos;
        this.fabricaApresentacaoModuloPrincipal = fabricaApresentacaoModuloPrincipal;

        // Each handler is async void and bound as an Action, so the command counts its run as
        // finished once the handler reaches its first await. A second press while a push is still
        // pending runs the handler again.
        ComandoVoltar = new SynchronizedCommand(Voltar);
        ComandoNavegacao = new SynchronizedCommand(FuncaoNavegacao);
        ComandoSistemaStatus = new SynchronizedCommand(FuncaoSistemaStatus);
        ComandoConfiguracaoBicos = new SynchronizedCommand(FuncaoConfiguracaoBicos);
        ComandoModuloPrincipal = new SynchronizedCommand(FuncaoModuloPrincipal);
    }

    /// <summary>
    /// The device session this screen was opened with.
    /// </summary>
    public SessaoDoDispositivo SessaoDoDispositivo
    {
        get => sessaoDoDispositivo;
        private set
        {
            // Setting the same session, or an equal one, again raises no change event.
            if (Equals(sessaoDoDispositivo, value))
                return;

            sessaoDoDispositivo = value;
            OnPropertyChanged(nameof(SessaoDoDispositivo));
        }
    }

    /// <summary>
    /// The setters are public, so a command can be replaced from outside; the change event lets
    /// bindings pick up the new one.
    /// </summary>
    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            if (Equals(comandoVoltar, value))
                return;

            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    public ICommand ComandoNavegacao
    {
        get => comandoNavegacao;
        set
        {
            if (Equals(comandoNavegacao, value))
                return;

            comandoNavegacao = value;
            OnPropertyChanged(nameof(ComandoNavegacao));
        }
    }

    public ICommand ComandoSistemaStatus
    {
        get => comandoSistemaStatus;
        set
        {
            if (Equals(comandoSistemaStatus, value))
                return;

            comandoSistemaStatus = value;
            OnPropertyChanged(nameof(ComandoSistemaStatus));
        }
    }

    public ICommand ComandoConfiguracaoBicos
    {
        get => comandoConfiguracaoBicos;
        set
        {
            if (Equals(comandoConfiguracaoBicos, value))
                return;

            comandoConfiguracaoBicos = value;
            OnPropertyChanged(nameof(ComandoConfiguracaoBicos));
        }
    }

    public ICommand ComandoModuloPrincipal
    {
        get => comandoModuloPrincipal;
        set
        {
            if (Equals(comandoModuloPrincipal, value))
                return;

            comandoModuloPrincipal = value;
            OnPropertyChanged(nameof(ComandoModuloPrincipal));
        }
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs when the navigation stack starts this screen with the session pushed by the selector.
    /// Nothing is loaded, so it completes at once.
    /// </summary>
    protected override Task OnRunStarting(SessaoDoDispositivo input)
    {
        SessaoDoDispositivo = input;
        return Task.CompletedTask;
    }

    /// <summary>
    /// PopAsync finishes this model and completes the task of the push that opened it. If this
    /// model is no longer on the stack, nothing happens.
    /// </summary>
    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }

    /// <summary>
    /// The awaited push task ends only when the pushed screen is popped, so this handler stays
    /// suspended while the navigation screen is open.
    /// </summary>
    private async void FuncaoNavegacao()
    {
        await navigationController.PushAsync(fabricaApresentacaoNavegacao.Create()).WithSync();
    }

    private async void FuncaoSistemaStatus()
    {
        await navigationController.PushAsync(fabricaApresentacaoSistemaStatus.Create()).WithSync();
    }

    private async void FuncaoConfiguracaoBicos()
    {
        await navigationController.PushAsync(fabricaApresentacaoConfiguracaoBicos.Create()).WithSync();
    }

    /// <summary>
    /// The module-main screen is reached only through this command, since its factory is built for
    /// this menu alone.
    /// </summary>
    private async void FuncaoModuloPrincipal()
    {
        await navigationController.PushAsync(fabricaApresentacaoModuloPrincipal.Create()).WithSync();
    }
}
