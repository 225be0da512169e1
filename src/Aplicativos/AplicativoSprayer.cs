using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Aplicativos.Sprayer;

/// <summary>
/// Base of the sprayer selector. When it starts, it opens the screen of the device's combination of
/// valve type and vehicle, with the device session as input: T0 H-bridge without vehicle, T1
/// H-bridge with guided vehicle, T2 transistor without vehicle, T3 transistor with guided vehicle.
/// </summary>
public abstract class AplicativoSprayer<T0, T1, T2, T3> : PresentationModelBase<Void, Void>
    where T0 : PresentationModelBase<SessaoDoDispositivo, Void>
    where T1 : PresentationModelBase<SessaoDoDispositivo, Void>
    where T2 : PresentationModelBase<SessaoDoDispositivo, Void>
    where T3 : PresentationModelBase<SessaoDoDispositivo, Void>
{
    /// <summary>
    /// ConfiguracaoPadrao.Valor of "Comando 2 vias", the transistor valves; any other value is the
    /// H-bridge.
    /// </summary>
    private const int ConfiguracaoTransistor = 1;

    private readonly Bus bus;
    private readonly MessageDialog messageDialog;
    private readonly SynchronizationContext synchronizationContext;
    private readonly Factory<PresenterBase<T0, SessaoDoDispositivo, Void>> fabrica0;
    private readonly Factory<PresenterBase<T1, SessaoDoDispositivo, Void>> fabrica1;
    private readonly Factory<PresenterBase<T2, SessaoDoDispositivo, Void>> fabrica2;
    private readonly Factory<PresenterBase<T3, SessaoDoDispositivo, Void>> fabrica3;

    protected AplicativoSprayer(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        Factory<PresenterBase<T0, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<T1, SessaoDoDispositivo, Void>> fabrica1,
        Factory<PresenterBase<T2, SessaoDoDispositivo, Void>> fabrica2,
        Factory<PresenterBase<T3, SessaoDoDispositivo, Void>> fabrica3)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        this.synchronizationContext = synchronizationContext;
        NavigationController = navigationController;
        this.fabrica0 = fabrica0;
        this.fabrica1 = fabrica1;
        this.fabrica2 = fabrica2;
        this.fabrica3 = fabrica3;
    }

    public NavigationController NavigationController { get; }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// The combination screen is pushed on top of this one and not awaited, so this run goes on
    /// until this screen itself is popped.
    /// </summary>
    protected override async Task OnRunStarting(Void input)
    {
        var sessaoDoDispositivoResult = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (!sessaoDoDispositivoResult.TryGetValue(out var sessaoDoDispositivo, out AvisosSessaoDoDispositivo avisos) ||
            avisos != AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo)
        {
            await messageDialog.ShowAsync("Sessao do Dispositivo fechada", avisos.ToString()).WithSync();
            return;
        }

        // Same repository call as the home screen: the device identity is passed for both
        // arguments.
        var result = await RepositorioDispositivoAplicativoSprayer.ObterOuInicializar(
            bus,
            sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
            sessaoDoDispositivo.Identidade.IdentidadeDispositivo).WithSync();
        var transistor = result.TryGetValue(out var dispositivoAplicativo, out _) &&
                         dispositivoAplicativo.ConfiguracaoPadrao.Valor == ConfiguracaoTransistor;
        var veiculoGuia = sessaoDoDispositivo.Comando.IdentidadeVeiculo != null;

        // The push onto the navigation stack must run on the UI synchronization context.
        await ContextSwitcher.SwitchTo(synchronizationContext);
        switch ((transistor ? 2 : 0) + (veiculoGuia ? 1 : 0))
        {
            case 0:
                _ = NavigationController.PushAsync(fabrica0.Create(), sessaoDoDispositivo);
                break;
            case 1:
                _ = NavigationController.PushAsync(fabrica1.Create(), sessaoDoDispositivo);
                break;
            case 2:
                _ = NavigationController.PushAsync(fabrica2.Create(), sessaoDoDispositivo);
                break;
            default:
                _ = NavigationController.PushAsync(fabrica3.Create(), sessaoDoDispositivo);
                break;
        }
    }
}
