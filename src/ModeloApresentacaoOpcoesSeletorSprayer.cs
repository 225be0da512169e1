/*
 * Presentation model for the sprayer selector screen. It passes the bus, dialog, synchronization
 * context, navigation controller and four configuration-presenter factories to its
 * AplicativoSprayer base, then adds two bindable commands. ComandoVoltar is built in the
 * constructor and pops this model off the navigation stack. BtnConfiguracao is exposed for binding
 * with change notification.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Aplicativos.Sprayer;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoNenhum;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.TransistorVeiculoGuia;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Framework.Aplicacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Aplicacao.Presentation.View.UseCase;
using Solribex.Framework.Aplicacao.Presentation.View.UseCase.PresentationModelFactory;
using Solribex.Framework.Aplicacao.Presentation.View.UseCase.PresentationModelPool;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;
public class ModeloApresentacaoOpcoesSeletorSprayer : AplicativoSprayer<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum, ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia, ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia,
 ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia>
{
    private ICommand comandoVoltar;
    private ICommand btnConfiguracao;

    /// <summary>
    /// The base constructor takes the synchronization context before the navigation controller, the
    /// reverse of this constructor's parameter order, so the arguments are reordered in the base
    /// call.
    /// </summary>
    public ModeloApresentacaoOpcoesSeletorSprayer(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SynchronizationContext synchronizationContext,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia, SessaoDoDispositivo, Void>> fabrica1,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia, SessaoDoDispositivo, Void>> fabrica2,
        Factory<PresenterBase<ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia, SessaoDoDispositivo, Void>> fabrica3)
        : base(bus, messageDialog, synchronizationContext, navigationController, fabrica0, fabrica1, fabrica2, fabrica3)
    {

        // Assigning through the property rather than the field raises a change notification for
        // ComandoVoltar, so any listener already attached receives the new command.
        ComandoVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.AsOriginalThreadContext, true);
    }

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            // The static Equals treats two nulls as equal, and it skips the notification when the
            // same command is assigned again.
            if (Equals(comandoVoltar, value))
            {
                return;
            }

            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    /// <summary>
    /// Starts null because the constructor never assigns it, so bindings see no command until a
    /// value is set through this setter.
    /// </summary>
    public ICommand BtnConfiguracao
    {
        get => btnConfiguracao;
        set
        {
            if (Equals(btnConfiguracao, value))
            {
                return;
            }

            btnConfiguracao = value;
            OnPropertyChanged(nameof(BtnConfiguracao));
        }
    }

    /// <summary>
    /// Pops this model from the navigation controller exposed by the base class.
    /// </summary>
    private async Task TaskBtnVoltar()
    {
        await NavigationController.PopAsync(this).WithSync();
    }
}
