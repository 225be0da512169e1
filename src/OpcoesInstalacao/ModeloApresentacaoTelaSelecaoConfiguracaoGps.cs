/*
 * Shows a GPS settings menu screen whose commands either open one of three GPS sub-screens or go
 * back. The constructor stores the bus, the navigation controller and three presenter factories,
 * then binds each command property to its handler. The run hooks ignore their input tuple and
 * finish at once. The antenna and antenna-offset buttons push their screen unconditionally. The
 * information button first reads the device session over the bus, loads the device record, and
 * pushes its screen only when that record has an antenna type.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesInstalacao;

public class ModeloApresentacaoTelaSelecaoConfiguracaoGps : PresentationModelBase<Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Void>
{
    private readonly Bus bus;
    private readonly NavigationController navigationController;
    /// <summary>
    /// Each factory builds a new presenter on every Create call, so repeated presses push fresh
    /// screen instances rather than reusing one.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoConfiguracaoInformacoesGps;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracoesGps, Void, Void>> fabricaApresentacaoConfiguracoesGps;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps, Void, Void>> fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps;
    private ICommand comandoVoltar;
    private ICommand btnConfigAntenaGps;
    private ICommand btnConfigDeslocamentoAntenaGps;
    private ICommand btnInformacaoDoGps;

    public ModeloApresentacaoTelaSelecaoConfiguracaoGps(
        Bus bus,
        NavigationController navigationController,
        Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoConfiguracaoInformacoesGps,
        Factory<PresenterBase<ModeloApresentacaoConfiguracoesGps, Void, Void>> fabricaApresentacaoConfiguracoesGps,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps, Void, Void>> fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps)
    {
        this.bus = bus;
        this.navigationController = navigationController;
        this.fabricaApresentacaoConfiguracaoInformacoesGps = fabricaApresentacaoConfiguracaoInformacoesGps;
        this.fabricaApresentacaoConfiguracoesGps = fabricaApresentacaoConfiguracoesGps;
        this.fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps = fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps;

        // The commands are assigned through the public setters, so each assignment also raises a
        // property change notification during construction.
        BtnConfigDeslocamentoAntenaGps = new SynchronizedCommand(FuncaoBtnConfigDeslocamentoAntenaGps);
        BtnConfigAntenaGps = new SynchronizedCommand(FuncaoBtnConfigAntenaGps);
        BtnInformacaoDoGps = new SynchronizedCommand(FuncaoBtnInformacaoGps);
        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    #region override do contexto de apresentacao

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// The application and controller identities in the input are not kept, so no handler here
    /// depends on them.
    /// </summary>
    protected override Task OnRunStarting(Tuple<IdentidadeAplicativo, IdentidadeTipoControlador> input)
    {
        return Task.CompletedTask;
    }

    #endregion

    /// <summary>
    /// Returns null when the session cannot be read, when its notice is not the success notice, or
    /// when the device lookup yields no value, so callers must handle null.
    /// </summary>
    async Task<DispositivoAplicativo<ParametrosAplicativoSolribex>> TaskObterDispositivoAplicativo()
    {
        var resultadoSessao = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        // A session that comes back without the success notice is treated the same as no session,
        // so device data is never read from it.
        if (resultadoSessao.TryGetValue(out var sessaoDoDispositivo, out var avisoSessao) && avisoSessao == AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo)
        {
            // The device identity taken from the session is passed as both identity arguments of
            // the lookup.
            var resultadoDispositivo = await RepositorioDispositivoAplicativoSolribex.ObterOuInicializar(
                bus,
                sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                sessaoDoDispositivo.Identidade.IdentidadeDispositivo).NoSync();

            // The device notice is not compared with any value, so a device is returned whenever
            // the lookup yields one, whatever its notice.
            if (resultadoDispositivo.TryGetValue(out var dispositivo, out var avisoDispositivo))
            {
                return dispositivo;
            }
        }

        return null;
    }

    #region COMANDOS

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            // Returning early on an equal command avoids raising a change notification when
            // nothing changed.
            if (Equals(comandoVoltar, value))
            {
                return;
            }

            comandoVoltar = value;

            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    /// <summary>
    /// async void is needed so the method fits a parameterless command handler. This screen's own
    /// model is passed so the controller pops this screen.
    /// </summary>
    async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }

    public ICommand BtnConfigAntenaGps
    {
        get => btnConfigAntenaGps;
        set
        {
            if (Equals(btnConfigAntenaGps, value))
            {
                return;
            }

            btnConfigAntenaGps = value;

            OnPropertyChanged(nameof(BtnConfigAntenaGps));
        }
    }

    public ICommand BtnConfigDeslocamentoAntenaGps
    {
        get => btnConfigDeslocamentoAntenaGps;
        set
        {
            if (Equals(btnConfigDeslocamentoAntenaGps, value))
            {
                return;
            }

            btnConfigDeslocamentoAntenaGps = value;

            OnPropertyChanged(nameof(BtnConfigDeslocamentoAntenaGps));
        }
    }

    private void FuncaoBtnConfigDeslocamentoAntenaGps()
    {
        // The push is neither awaited nor checked, so the handler returns before navigation
        // finishes.
        navigationController.PushAsync(fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps.Create()).WithSync();
    }

    private void FuncaoBtnConfigAntenaGps()
    {
        navigationController.PushAsync(fabricaApresentacaoConfiguracoesGps.Create()).WithSync();
    }

    public ICommand BtnInformacaoDoGps
    {
        get => btnInformacaoDoGps;
        set
        {
            if (Equals(btnInformacaoDoGps, value))
            {
                return;
            }

            btnInformacaoDoGps = value;

            OnPropertyChanged(nameof(BtnInformacaoDoGps));
        }
    }

    /// <summary>
    /// Returns a Task, unlike the other handlers, because it must wait for the session and device
    /// lookups before deciding whether to navigate.
    /// </summary>
    private async Task FuncaoBtnInformacaoGps()
    {
        var dispositivoAplicativo = await TaskObterDispositivoAplicativo().WithSync();


        // The null-conditional stops at a null device, so a failed session read, a non-success
        // session notice or a missing device all skip navigation. For example, if the session
        // notice is not the success notice, TaskObterDispositivoAplicativo returns null. The
        // condition is then false, nothing is pushed, and the user gets no message.
        if (dispositivoAplicativo?.Parametros.TipoAntena != null)
        {
            await navigationController.PushAsync(fabricaApresentacaoConfiguracaoInformacoesGps.Create()).WithSync();
        }
    }

    #endregion
}
