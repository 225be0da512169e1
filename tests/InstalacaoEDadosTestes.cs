/*
 * Drives the sprayer app through the Install menu and its Installation, Operation, Maintenance and
 * Data submenus, each test starting a fresh AplicativoEmTeste from the default data file,
 * sometimes adjusted first. Tests move by tapping named commands on the screen on top, then check
 * that screen's type, input or properties, or the simulated machine's controllers and data. Some
 * check that a setting reaches the controller and data only on save, that screens are kept between
 * visits, and that report percentages refresh at most once per second. The last test checks
 * BotaoDireitaInfo alone, without the app.
 */
using System.ComponentModel;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesDados;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesInstalacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesManutencao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesOperacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.Utils;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Simulacao;
using Solribex.Mathematics.Infraestrutura.Math;
using Xunit;

namespace Solribex.Aplicacao.Pulverizacao.Testes;

public class InstalacaoEDadosTestes
{
    /// <summary>
    /// Opens the Installation submenu through BtnInstalar then BtnOpcaoInstalacao; the adjustment
    /// runs on the loaded data before the machine is built.
    /// </summary>
    private static AplicativoEmTeste AbrirInstalacao(Action<DadosDaMaquina> ajustar = null) =>
        AplicativoEmTeste.Iniciar(ajustar).Tocar("BtnInstalar", "BtnOpcaoInstalacao");

    [Fact]
    public void MenuInstalar_AbreInstalacaoOperacaoManutencaoEDados()
    {
        // With ConfiguracaoSprayer set to 1 and ObterStrings run, the sections screen is expected
        // to get one controller type of value 3; the next test, on default data, expects 2 and 1.
        var app = AplicativoEmTeste.Iniciar(d => d.ConfiguracaoSprayer = 1);
        app.Rodar(app.Tela<ModeloApresentacaoTelaInicialSprayer>().ObterStrings);
        app.Tocar("BtnInstalar");

        app.Tocar("BtnOpcaoInstalacao", "BtnConfigSecoes");
        Assert.Equal(3, Assert.Single(app.Tela<ModeloApresentacaoConfiguracaoSecao>().Entrada).Valor);
        // The first back closes the sections screen and the second the Installation submenu,
        // leaving the Install menu for the AbreEVolta checks.
        app.Tocar("ComandoVoltar", "ComandoVoltar");
        app.AbreEVolta<ModeloApresentacaoTelaSelecaoOperacao>("BtnOpcaoOperacao");
        app.AbreEVolta<ModeloApresentacaoTelaSelecaoManutencao>("BtnOpcaoManutencao");
        app.AbreEVolta<ModeloApresentacaoTelaSelecaoDados>("BtnOpcaoDados");
        app.Tocar("ComandoVoltar").Tela<ModeloApresentacaoTelaInicialSprayer>();
    }

    [Fact]
    public void MenuInstalacao_AbreSuasTelasComOsTiposDeControlador()
    {
        var app = AbrirInstalacao();

        app.AbreEVolta<ModeloApresentacaoConfiguracaoVeiculoVeiculo>("BtnConfigVeiculo");
        app.AbreEVolta<ModeloApresentacaoTelaSelecaoConfiguracaoGps>("BtnConfigGps");
        app.Tocar("BtnConfigSecoes");
        // The order matters: the default data must give type 2 before type 1.
        Assert.Equal(new[] { 2, 1 }, app.Tela<ModeloApresentacaoConfiguracaoSecao>().Entrada.Select(t => t.Valor));
        app.Tocar("ComandoVoltar");
        app.AbreEVolta<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo>("BtnConfigBarraDeLuz");
        app.AbreEVolta<ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia>("BtnConfigTanque");
        app.AbreEVolta<ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia>("BtnConfigAplicativo");
        app.Tocar("ComandoVoltar").Tela<ModeloApresentacaoTelaSelecaoInstalarSprayer>();
    }

    /// <summary>
    /// Only a non-empty antenna type opens the GPS information screen; empty and null both count as
    /// no antenna type.
    /// </summary>
    [Theory]
    [InlineData("Dupla frequencia L1/L2", true)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void MenuGps_InformacaoSoComTipoDeAntena(string tipoAntena, bool abre)
    {
        var app = AbrirInstalacao(d => d.TipoAntena = tipoAntena).Tocar("BtnConfigGps");

        // The offset and antenna screens open whatever the antenna type, so only
        // BtnInformacaoDoGps depends on it.
        app.AbreEVolta<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps>("BtnConfigDeslocamentoAntenaGps");
        app.AbreEVolta<ModeloApresentacaoConfiguracoesGps>("BtnConfigAntenaGps");
        app.Tocar("BtnInformacaoDoGps");

        // When abre is false, any screen on top but the information one passes.
        Assert.Equal(abre, app.Topo is ModeloApresentacaoInformacoesGps);
    }

    [Fact]
    public void AlarmeDoTanque_MostradoAlteradoAplicadoAoSalvarEMostradoNaVolta()
    {
        var app = AbrirInstalacao().Tocar("BtnConfigTanque");
        var configurar = app.Tela<ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia>();
        // Before any change the screen is expected to show 150.
        Assert.Equal(150, configurar.KgNivelAlarme);

        configurar.KgNivelAlarme = 320;
        // Updating the level on the screen alone must not reach the controller: its applied level
        // stays 150 until ComandoSalvar.
        configurar.AtualizarNivelAlarme();
        Assert.Equal(150, app.Maquina.ControladorPulverizacao.ParametrosAplicados.NivelAlarmeTanque);
        app.Tocar("ComandoSalvar");

        // After saving, both the controller's applied parameters and the machine data hold 320.
        Assert.Equal(320, app.Maquina.ControladorPulverizacao.ParametrosAplicados.NivelAlarmeTanque);
        Assert.Equal(320, app.Dados.Tanque.NivelAlarme);
        // Leaving and reopening the tank screen must show the saved 320, not the first 150.
        app.Tocar("ComandoVoltar", "BtnConfigTanque");
        Assert.Equal(320, app.Tela<ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia>().KgNivelAlarme);
    }

    [Fact]
    public void MenuManutencao_AbreOFluxometroEVolta()
    {
        var app = AplicativoEmTeste.Iniciar().Tocar("BtnInstalar", "BtnOpcaoManutencao");

        app.AbreEVolta<ModeloApresentacaoConfiguracoesDoFluxometro>("ComandoConfigurarValvula");
        app.Tocar("ComandoVoltar").Tela<ModeloApresentacaoTelaSelecaoInstalarSprayer>();
    }

    [Fact]
    public void TelasDeExibicao_LigamOsControladoresEVoltam()
    {
        var app = AplicativoEmTeste.Iniciar().Tocar("BtnInstalar", "BtnOpcaoOperacao");

        app.AbreEVolta<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia>("ComandoTesteCalibracao");
        var simulacao = app.Tocar("ComandoSimularTrabalho").Tela<ModeloApresentacaoOperacaoPonteHVeiculoGuia>();
        simulacao.VelocidadeSimulada = 8.5f;
        simulacao.LarguraDaAplicacao = 7.25;
        // The screen must hold the very vehicle controller instance the simulated machine built.
        Assert.Same(app.Maquina.ControladorVeiculo, simulacao.ModeloAplicacaoControladorVeiculoGuia);
        app.Tocar("ComandoVoltar", "ComandoVoltar", "BtnOpcaoDados", "ComandoMapaDoTrabalho");
        var mapa = app.Tela<ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia>();
        Assert.Same(app.Maquina.MonitorDispositivos, mapa.MonitorDispositivos);
        Assert.Same(app.Maquina.ControladorPulverizacao, mapa.ModeloAplicacaoControladorPulverizacaoPonteH);
        // Back from the map and the Data menu returns to the Install menu, where Installation is
        // opened.
        app.Tocar("ComandoVoltar", "ComandoVoltar", "BtnOpcaoInstalacao");
        app.AbreEVolta<ModeloApresentacaoSistemaConfiguracaoValvulaPonteHVeiculoGuia>("BtnConfigAplicativo");
        app.Tela<ModeloApresentacaoTelaSelecaoInstalacao>();
    }

    [Fact]
    public void MenuDados_MapaERelatorioGuardadosEntreVisitas()
    {
        var app = AplicativoEmTeste.Iniciar().Tocar("BtnInstalar", "BtnOpcaoDados");

        // Reopening the map and the report must give the same instances, checked with Assert.Same
        // against these.
        var mapa = app.Tocar("ComandoMapaDoTrabalho").Tela<ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia>();
        var relatorio = app.Tocar("ComandoVoltar", "ComandoRelatorioDoTrabalho").Tela<ModeloApresentacaoRelatorio>();
        app.Tocar("ComandoVoltar", "ComandoMapaDoTrabalho");
        Assert.Same(mapa, app.Topo);
        app.Tocar("ComandoVoltar", "ComandoRelatorioDoTrabalho");
        Assert.Same(relatorio, app.Topo);
        app.Tocar("ComandoVoltar", "ComandoVoltar").Tela<ModeloApresentacaoTelaSelecaoInstalarSprayer>();
    }

    [Fact]
    public void Relatorio_ClienteSoComTrabalhoSelecionado()
    {
        var app = AplicativoEmTeste.Iniciar().Tocar("BtnInstalar", "BtnOpcaoDados", "ComandoRelatorioDoTrabalho");
        var relatorio = app.Tela<ModeloApresentacaoRelatorio>();

        // With no job in the session, fetching the client leaves Cliente null.
        app.Tocar("ComandoBuscarCliente");
        Assert.Null(relatorio.Cliente);

        // Dados is the object the machine was built on, so setting the session's job here, with no
        // restart, is enough for the next fetch.
        app.Dados.Sessao.Trabalho = "tr-1";
        app.Tocar("ComandoBuscarCliente");
        Assert.Equal("Fazenda Boa Vista", relatorio.Cliente.Nome);
    }

    [Fact]
    public void Relatorio_PercentuaisDosTempos_NoMaximoUmaVezPorSegundo()
    {
        var app = AplicativoEmTeste.Iniciar().Tocar("BtnInstalar", "BtnOpcaoDados", "ComandoRelatorioDoTrabalho");
        var relatorio = app.Tela<ModeloApresentacaoRelatorio>();
        var indicadores = app.Maquina.ControladorPulverizacao.Indicadores;

        // The sleep ends about 50 ms into the next second, so the Avancar that follows lands in a
        // new second; at 300 ms into a second it sleeps 750 ms and wakes at 1050.
        Thread.Sleep(1050 - DateTime.Now.Millisecond);
        app.Rodar(app.Maquina.Avancar);
        Assert.Equal(("69.2%", "23.1%", "7.7%"),
            (relatorio.TrabalhadoPorcentagem, relatorio.EmTransladoPorcentagem, relatorio.ParadoPorcentagem));

        // Run straight after the last update, still in the same second, so even a far larger
        // stopped time must leave the shown 7.7%.
        indicadores.Estado = EstadoDaMaquina.Parado;
        indicadores.TempoParado = new Segundos(100_000);
        app.Rodar(app.Maquina.Avancar);
        Assert.Equal("7.7%", relatorio.ParadoPorcentagem);

        // After leaving the report, an Avancar in a new second must still leave its percentages as
        // they were.
        app.Tocar("ComandoVoltar");
        Thread.Sleep(1050 - DateTime.Now.Millisecond);
        app.Rodar(app.Maquina.Avancar);
        Assert.Equal("7.7%", relatorio.ParadoPorcentagem);
    }

    [Fact]
    public void Bicos_LarguraDaSecaoMostraASomaTruncadaDasSecoes()
    {
        // The job is started first, since the nozzle setup command is tapped on the screen this
        // leaves on top.
        var app = AplicativoEmTeste.Iniciar().IniciarTrabalho().Tocar("ComandoConfiguracaoBicos");
        var bicos = app.Tela<ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia>();

        // Whatever text is written, reading is expected to give the sum of the section widths
        // truncated to an integer, 7 with the default data.
        bicos.LarguraDaSecao = "?";

        Assert.Equal("7", bicos.LarguraDaSecao);
    }

    [Fact]
    public void BotaoDireitaInfo_ComandoRodaAAcaoEMudancasSaoAvisadas()
    {
        var tocado = 0;
        var botao = new BotaoDireitaInfo("Abastecer", "Abastecer", Array.Empty<byte>(), () => tocado++, true);
        var avisadas = new List<string>();
        ((INotifyPropertyChanged)botao).PropertyChanged += (_, e) => avisadas.Add(e.PropertyName);

        // Execute runs the action once and raises no property notice, as the final list shows.
        botao.Command.Execute(null);
        botao.Text = "Encher";
        botao.IsVisible = false;
        // The second identical set must raise no notice, so IsVisible appears once in the list.
        botao.IsVisible = false;

        Assert.Equal(1, tocado);
        Assert.Equal(new[] { "Text", "IsVisible" }, avisadas);
    }
}
