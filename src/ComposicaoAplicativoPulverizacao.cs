/*
 * Builds the sprayer app's screens at start-up. Each screen model is wrapped in a factory whose
 * Create makes a new model and a new presenter. Factories are passed to the screens that open
 * them, so the graph is wired from the leaf screens up to the home screen. The tank setup, alarm,
 * calibration test and operation factories are each made once and shared by two parent screens.
 * Only the home screen model is created here directly; every other screen exists only once a
 * parent calls Create.
 */
using System;
using System.Threading;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.SelecaoTipoSprayer.TelaInicialSprayer.TipoAplicativoSprayer;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesDados;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesInstalacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesManutencao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesOperacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia.ModuloPrincipal;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoNenhum;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.TransistorVeiculoGuia;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;

/// <summary>
/// Composition root of the sprayer app: creates every screen model with its factory, hands each the
/// host's services and returns the start-up that the host calls.
/// </summary>
public static class ComposicaoAplicativoPulverizacao
{
    /// <summary>
    /// Every argument is captured by the lambdas below, so all screens created later share one bus,
    /// dialog, navigation stack and UI context, and the same two controller models.
    /// </summary>
    public static AplicativoPulverizacaoStartup Criar(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        OpenFileDialog openFileDialog,
        SynchronizationContext synchronizationContext,
        ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia,
        MonitorDispositivos monitorDispositivos)
    {
        // Short aliases for the two controller models that many of the screens below receive.
        var pulverizacao = modeloAplicacaoControladorPulverizacaoPonteH;
        var veiculo = modeloAplicacaoControladorVeiculoGuia;

        // These four factories are built first because both the navigation screen and the
        // operation selection receive the same factory objects. Each Create still makes a separate
        // model, so the two paths never share a screen instance.
        var fabricaConfiguracaoTanque = Fabrica(() =>
            new ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia(navigationController, synchronizationContext, pulverizacao, veiculo));
        var fabricaListaDeAlarmes = Fabrica(() =>
            new ModeloApresentacaoListaDeAlarmes(bus, messageDialog, navigationController, synchronizationContext, pulverizacao, veiculo));
        var fabricaTesteDeCalibracao = Fabrica(() =>
            new ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia(navigationController, pulverizacao, veiculo));
        var fabricaOperacao = Fabrica(() =>
            new ModeloApresentacaoOperacaoPonteHVeiculoGuia(navigationController, pulverizacao, veiculo));

        // The navigation screen also gets the file dialog and the device monitor, plus the four
        // factories above so it can open those screens itself.
        var fabricaNavegacao = Fabrica(() => new ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia(bus, messageDialog,
            navigationController, openFileDialog, synchronizationContext, pulverizacao, veiculo, monitorDispositivos,
            fabricaConfiguracaoTanque, fabricaListaDeAlarmes, fabricaTesteDeCalibracao, fabricaOperacao));
        var fabricaSistemaStatus = Fabrica(() => new ModeloApresentacaoConfiguracaoSistemaStatusPonteHVeiculoGuia(bus,
            messageDialog, navigationController, synchronizationContext, pulverizacao, veiculo));
        var fabricaConfiguracaoBicos = Fabrica(() =>
            new ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia(navigationController, pulverizacao, veiculo));
        // Type arguments are written out because this menu takes the device session as input, and
        // the one-argument Fabrica accepts only models with Void input and output. The module-main
        // factory is built inline, so only this menu can create that screen.
        var fabricaPonteHVeiculoGuia = Fabrica<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia, SessaoDoDispositivo, Void>(() =>
            new ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia(navigationController, fabricaNavegacao,
                fabricaSistemaStatus, fabricaConfiguracaoBicos,
                Fabrica(() => new ModeloApresentacaoSprayerPonteHVeiculoGuia(bus, messageDialog, navigationController,
                    synchronizationContext, pulverizacao, veiculo))));
        // The selector receives four menu factories. The same H-bridge guided-vehicle factory
        // fills both the second and third positions, so those two open the same kind of menu, a
        // new instance each time. The first and fourth positions get menus built with no
        // arguments.
        var fabricaOpcoesSeletorSprayer = Fabrica(() => new ModeloApresentacaoOpcoesSeletorSprayer(bus, messageDialog,
            navigationController, synchronizationContext,
            Fabrica<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum, SessaoDoDispositivo, Void>(() =>
                new ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum()),
            fabricaPonteHVeiculoGuia,
            fabricaPonteHVeiculoGuia,
            Fabrica<ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia, SessaoDoDispositivo, Void>(() =>
                new ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia())));

        // The GPS selection takes a pair of application identity and one controller type. It is
        // built before the installation selection, its only user here.
        var fabricaSelecaoConfiguracaoGps = Fabrica<ModeloApresentacaoTelaSelecaoConfiguracaoGps,
            Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Void>(() =>
            new ModeloApresentacaoTelaSelecaoConfiguracaoGps(bus, navigationController,
                Fabrica(() => new ModeloApresentacaoInformacoesGps(navigationController)),
                Fabrica(() => new ModeloApresentacaoConfiguracoesGps(navigationController)),
                Fabrica(() => new ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps(navigationController))));
        // The installation selection takes the application identity with an array of controller
        // types. The section setup factory is typed in full because that screen's input is the
        // array alone.
        var fabricaSelecaoInstalacao = Fabrica<ModeloApresentacaoTelaSelecaoInstalacao,
            Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>(() =>
            new ModeloApresentacaoTelaSelecaoInstalacao(navigationController,
                Fabrica(() => new ModeloApresentacaoConfiguracaoVeiculoVeiculo(navigationController)),
                fabricaSelecaoConfiguracaoGps,
                Fabrica(() => new ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia(navigationController, veiculo, pulverizacao)),
                Fabrica(() => new ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo(navigationController)),
                Fabrica<ModeloApresentacaoConfiguracaoSecao, IdentidadeTipoControlador[], Void>(() =>
                    new ModeloApresentacaoConfiguracaoSecao(navigationController)),
                Fabrica(() => new ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia(navigationController,
                    synchronizationContext, pulverizacao, veiculo))));
        // The operation selection reuses the shared tank, calibration, operation and alarm
        // factories. The fixed-rate dose screen takes the controller type array as input.
        var fabricaSelecaoOperacao = Fabrica(() => new ModeloApresentacaoTelaSelecaoOperacao(navigationController,
            Fabrica<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia, IdentidadeTipoControlador[], Void>(() =>
                new ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia(bus, navigationController, messageDialog, synchronizationContext)),
            fabricaConfiguracaoTanque,
            fabricaTesteDeCalibracao,
            fabricaOperacao,
            fabricaListaDeAlarmes,
            Fabrica(() => new ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia(bus, navigationController))));
        // Map and report are built in block lambdas so that SetMonitorDispositivos is called on
        // each new model before the factory returns it. Every instance therefore has the monitor
        // before it is pushed and started.
        var fabricaSelecaoDados = Fabrica(() => new ModeloApresentacaoTelaSelecaoDados(navigationController,
            Fabrica(() =>
            {
                var mapaDoTrabalho = new ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia(navigationController, pulverizacao);
                mapaDoTrabalho.SetMonitorDispositivos(monitorDispositivos);
                return mapaDoTrabalho;
            }),
            Fabrica(() =>
            {
                var relatorio = new ModeloApresentacaoRelatorio(bus, messageDialog, navigationController,
                    synchronizationContext, pulverizacao, veiculo);
                relatorio.SetMonitorDispositivos(monitorDispositivos);
                return relatorio;
            })));
        // The maintenance selection opens only the flowmeter settings.
        var fabricaSelecaoManutencao = Fabrica(() => new ModeloApresentacaoTelaSelecaoManutencao(navigationController,
            Fabrica(() => new ModeloApresentacaoConfiguracoesDoFluxometro(navigationController))));
        // The install-sprayer selection joins the four selections built above. It has the same
        // input type as the installation selection it opens.
        var fabricaSelecaoInstalarSprayer = Fabrica<ModeloApresentacaoTelaSelecaoInstalarSprayer,
            Tuple<IdentidadeAplicativo, IdentidadeTipoControlador[]>, Void>(() =>
            new ModeloApresentacaoTelaSelecaoInstalarSprayer(navigationController, fabricaSelecaoInstalacao,
                fabricaSelecaoOperacao, fabricaSelecaoDados, fabricaSelecaoManutencao));

        // The home screen is created once, here, not through a factory. Work management both takes
        // and returns a work identity, and the configuration selection takes an application type.
        var telaInicialSprayer = new ModeloApresentacaoTelaInicialSprayer(bus, synchronizationContext, navigationController,
            Fabrica<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>(() =>
                new ModeloApresentacaoGerenciamentoTrabalho(bus, navigationController)),
            fabricaOpcoesSeletorSprayer,
            Fabrica(() => new ModeloApresentacaoConfiguracaoAplicativoSprayer(bus, navigationController)),
            fabricaSelecaoInstalarSprayer,
            Fabrica<ModeloApresentacaoSelecaoConfiguracao, TipoAplicativo, Void>(() =>
                new ModeloApresentacaoSelecaoConfiguracao(navigationController)));

        // The home model is wrapped in its presenter directly and handed to the start-up together
        // with the navigation stack.
        return new AplicativoPulverizacaoStartup(navigationController,
            new PresenterBase<ModeloApresentacaoTelaInicialSprayer, Void, Void>(telaInicialSprayer));
    }

    /// <summary>
    /// A factory that wraps each new model of a screen without input or output in its presenter.
    /// </summary>
    private static Factory<PresenterBase<TModel, Void, Void>> Fabrica<TModel>(Func<TModel> criar)
        where TModel : PresentationModelBase<Void, Void>
    {
        // Fixes input and output to Void, so call sites for such screens need only the model type
        // inferred from the lambda.
        return Fabrica<TModel, Void, Void>(criar);
    }

    /// <summary>
    /// A factory that wraps each new model in its presenter.
    /// </summary>
    private static Factory<PresenterBase<TModel, TIn, TOut>> Fabrica<TModel, TIn, TOut>(Func<TModel> criar)
        where TModel : PresentationModelBase<TIn, TOut>
    {
        // criar runs inside the factory's delegate, so each Create makes a new model and a new
        // presenter around it; nothing is cached between calls.
        return new Factory<PresenterBase<TModel, TIn, TOut>>(() => new PresenterBase<TModel, TIn, TOut>(criar()));
    }
}
