/*
 * Exercises the operation menu reached by tapping BtnInstalar then BtnOpcaoOperacao, and the dose,
 * tank, alarm list and system information screens it opens. Tests drive screens with app.Tocar and
 * app.Rodar and check both screen properties and the machine state behind them: tank indicators,
 * the stored spraying controller record and the spraying controller's alarm lists. Several tests
 * check that a screen stops following the machine once ComandoVoltar has left it. Failure paths
 * come from the ajustar hook on DadosDaMaquina or from a failing handler registered on the bus.
 */
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesOperacao;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Simulacao;
using Solribex.Presentation.View;
using Xunit;

namespace Solribex.Aplicacao.Pulverizacao.Testes;

public class OperacaoTestes
{
    private static AplicativoEmTeste AbrirOperacao(Action<DadosDaMaquina> ajustar = null) =>
        AplicativoEmTeste.Iniciar(ajustar).Tocar("BtnInstalar", "BtnOpcaoOperacao");

    [Fact]
    public void MenuDeOperacao_AbreSuasTelasEVolta()
    {
        var app = AbrirOperacao();

        app.AbreEVolta<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia>("ComandoConfigDose");
        app.AbreEVolta<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia>("ComandoConfigTanque");
        app.AbreEVolta<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia>("ComandoTesteCalibracao");
        app.AbreEVolta<ModeloApresentacaoOperacaoPonteHVeiculoGuia>("ComandoSimularTrabalho");
        app.AbreEVolta<ModeloApresentacaoListaDeAlarmes>("ComandoListaDeAlarmes");
        app.AbreEVolta<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia>("ComandoInformacaoSistema");
        // After the six screens, ComandoVoltar from the menu lands on the sprayer install
        // selection screen.
        app.Tocar("ComandoVoltar").Tela<ModeloApresentacaoTelaSelecaoInstalarSprayer>();
    }

    [Fact]
    public async Task Doses_CriadasQuandoFaltam_SalvasERecarregadas()
    {
        var app = AbrirOperacao();
        var doses = app.Tocar("ComandoConfigDose").Tela<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia>();
        // With no dose record stored the screen starts at zero, and saving creates the record.
        Assert.Equal(0, doses.Dose1);

        doses.Dose1 = 12.5f;
        doses.Dose3 = 40;
        app.Tocar("ComandoSalvar");
        Assert.Equal("Doses salvas", Assert.Single(app.Dialogo.Mostradas));
        // Leaving and reopening builds a new screen instance, so the reloaded values come from
        // storage rather than the old object; Dose2 was never set and comes back as 0.
        app.Tocar("ComandoVoltar", "ComandoConfigDose");

        var recarregadas = app.Tela<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia>();
        Assert.NotSame(doses, recarregadas);
        Assert.Equal((12.5f, 0f, 40f), (recarregadas.Dose1, recarregadas.Dose2, recarregadas.Dose3));
        // Queries the bus directly for the stored PonteH spraying record of the device with the
        // machine's serial, passing it as both identity arguments; the record's Largura is
        // asserted to be 3.
        var dispositivo = new Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo(app.Dados.NumeroSerie);
        var consulta = await RepositorioDispositivoControlandoPulverizacao.Obter(app.Maquina.Bus, dispositivo, dispositivo,
            IdentidadeTipoControladorPulverizacao.PonteH);
        Assert.True(consulta.TryGetValue(out var registro, out _));
        Assert.Equal(3, registro.Parametros.Largura.Value);
    }

    [Fact]
    public void Doses_SemSessaoMostraAMensagemESalvarSoVolta()
    {
        // With no session the dose screen shows the closed-session message, and ComandoSalvar then
        // only returns to the operation selection screen.
        var app = AbrirOperacao(d => d.Sessao = null);

        app.Tocar("ComandoConfigDose", "ComandoSalvar");

        Assert.Equal("SessaoDoDispositivoNaoEncontrada: Sessao do Dispositivo fechada", Assert.Single(app.Dialogo.Mostradas));
        app.Tela<ModeloApresentacaoTelaSelecaoOperacao>();
    }

    [Fact]
    public void Doses_SemTipoDeControladorDePulverizacaoMostraAMensagem()
    {
        var app = AbrirOperacao();
        // The dose screen is built by hand and pushed with a controller type list holding only a
        // vehicle type, so the missing spraying controller type produces the message.
        var doses = new ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia(app.Maquina.Bus, app.Navegacao, app.Dialogo, app.Contexto);

        app.Rodar(() => app.Navegacao.PushAsync(new PresenterBase<ModeloApresentacaoDoseTaxaFixaPonteHVeiculoGuia,
            IdentidadeTipoControlador[], Void>(doses), new[] { new IdentidadeTipoControlador(IdentidadeTipoAplicacao.Veiculo, 1) }));

        Assert.Equal("Não recebeu controlador Pulverizacao", Assert.Single(app.Dialogo.Mostradas));
    }

    [Fact]
    public void Tanque_MostraFaltaEPercentual_AbastecerSomaAteACapacidade()
    {
        var app = AbrirOperacao();
        var tanque = app.Tocar("ComandoConfigTanque").Tela<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia>();
        // Capacity 2000 and current 500 give 1500 litres missing and 25 percent; adding 600 gives
        // 1100, so 900 missing and 55 percent; adding 5000 is capped at 2000, so 0 missing and 100
        // percent.
        Assert.Equal((1500f, 25d), (tanque.LitrosRestantesCalculo, tanque.ProgressBarValue));

        tanque.Abastecer = 600;
        app.Tocar("ComandoAbastecer");
        Assert.Equal((900f, 55d), (tanque.LitrosRestantesCalculo, tanque.ProgressBarValue));

        tanque.Abastecer = 5000;
        app.Tocar("ComandoAbastecer");
        Assert.Equal((0f, 100d), (tanque.LitrosRestantesCalculo, tanque.ProgressBarValue));
        Assert.Equal(2000f, app.Maquina.ControladorPulverizacao.Indicadores.CapacidadeTanqueAtual);
    }

    [Fact]
    public void Tanque_MudancaAbaixoDe001NaoRedesenha_EDepoisDeSairNadaSegue()
    {
        var app = AbrirOperacao();
        var tanque = app.Tocar("ComandoConfigTanque").Tela<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia>();
        var indicadores = app.Maquina.ControladorPulverizacao.Indicadores;

        // Neither small step near 510 moves the bar off 25, while the jump to 1000 moves it to 50.
        app.Rodar(() => indicadores.CapacidadeTanqueAtual = 509.996f);
        Assert.Equal(25, tanque.ProgressBarValue);
        app.Rodar(() => indicadores.CapacidadeTanqueAtual = 510.004f);
        Assert.Equal(25, tanque.ProgressBarValue);
        app.Rodar(() => indicadores.CapacidadeTanqueAtual = 1000f);
        Assert.Equal(50, tanque.ProgressBarValue);

        // Setting 2000 after ComandoVoltar leaves the bar at 50 and LitrosRestantesCalculo null,
        // so the screen no longer follows the indicators once left.
        app.Tocar("ComandoVoltar");
        app.Rodar(() => indicadores.CapacidadeTanqueAtual = 2000f);
        Assert.Equal(50, tanque.ProgressBarValue);
        Assert.Null(tanque.LitrosRestantesCalculo);
    }

    [Fact]
    public void Tanque_SemCapacidadeConhecidaAbastecerNaoMudaNada()
    {
        // With the tank capacity unknown, LitrosRestantesCalculo stays null and refuelling leaves
        // the current 500 litres unchanged.
        var app = AbrirOperacao(d => d.Tanque.Capacidade = null);
        var tanque = app.Tocar("ComandoConfigTanque").Tela<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia>();

        tanque.Abastecer = 600;
        app.Tocar("ComandoAbastecer");

        Assert.Null(tanque.LitrosRestantesCalculo);
        Assert.Equal(500f, app.Maquina.ControladorPulverizacao.Indicadores.CapacidadeTanqueAtual);
    }

    private static ModeloApresentacaoListaDeAlarmes AbrirAlarmes(AplicativoEmTeste app) =>
        app.Tocar("ComandoListaDeAlarmes").Tela<ModeloApresentacaoListaDeAlarmes>();

    /// <summary>
    /// Reduces each row on the current page to hour and minute, which is how the alarm tests
    /// compare order.
    /// </summary>
    private static string[] Horas(ModeloApresentacaoListaDeAlarmes alarmes) =>
        alarmes.PaginacaoAlarmes.Select(a => a.DataHora.ToString("HH:mm")).ToArray();

    [Fact]
    public void ListaDeAlarmes_MaisNovosPrimeiro_PaginaFiltraEOrdena()
    {
        var alarmes = AbrirAlarmes(AbrirOperacao());

        // Seven alarms in all: pages hold five, newest first, so page 2 holds the remaining two;
        // rows at 14:02, 11:48 and 09:31 are the summarized ones.
        Assert.Equal(new[] { "14:02", "13:20", "11:48", "10:12", "09:31" }, Horas(alarmes));
        Assert.Equal(new[] { true, false, true, false, true }, alarmes.PaginacaoAlarmes.Select(a => a.AlarmeResumido));
        Assert.Equal(2, alarmes.TotalPages);
        alarmes.ComandoLastPage.Execute(null);
        Assert.Equal(new[] { "08:05", "07:42" }, Horas(alarmes));
        alarmes.ComandoFirstPage.Execute(null);
        Assert.Equal(1, alarmes.CurrentPage);

        alarmes.ComandoLastPage.Execute(null);
        // Changing the filter while on page 2 resets to page 1 and recounts pages from the three
        // matching alarms; the first SortColumnName assignment sorts DataHora ascending and
        // assigning the same column again flips it back to descending.
        alarmes.TipoDeAlarmeSelecionado = "Pressao alta";
        Assert.Equal((1, 1), (alarmes.CurrentPage, alarmes.TotalPages));
        Assert.Equal(new[] { "13:20", "09:31", "07:42" }, Horas(alarmes));
        alarmes.SortColumnName = "DataHora";
        Assert.Equal(new[] { "07:42", "09:31", "13:20" }, Horas(alarmes));
        alarmes.SortColumnName = "DataHora";
        Assert.Equal(new[] { "13:20", "09:31", "07:42" }, Horas(alarmes));
        // The "---" entry removes the filter, and the type list starts with it followed by each
        // distinct type once.
        alarmes.TipoDeAlarmeSelecionado = "---";
        Assert.Equal(5, alarmes.PaginacaoAlarmes.Count);
        Assert.Equal(new[] { "---", "Pressao alta", "Nivel baixo do tanque", "Secao 2 sem vazao" }, alarmes.TiposDeAlarme);
    }

    [Fact]
    public void ListaDeAlarmes_LimitesDaPaginacao()
    {
        var alarmes = AbrirAlarmes(AbrirOperacao());

        // Paging stops at both ends: Previous on page 1 and a second Next on the last page leave
        // the page unchanged.
        alarmes.ComandoPreviousPage.Execute(null);
        Assert.Equal(1, alarmes.CurrentPage);
        alarmes.ComandoNextPage.Execute(null);
        alarmes.ComandoNextPage.Execute(null);
        Assert.Equal(2, alarmes.CurrentPage);
        alarmes.ComandoPreviousPage.Execute(null);
        Assert.Equal(1, alarmes.CurrentPage);
    }

    [Fact]
    public void ListaDeAlarmes_SegueAsFontes_ResetLimpaSoASua_ESaindoDeixaDeSeguir()
    {
        var app = AbrirOperacao();
        var alarmes = AbrirAlarmes(app);
        var controlador = app.Maquina.ControladorPulverizacao;

        // An alarm added to the full list inside Rodar appears at the top of the page and adds its
        // type to the filter list.
        app.Rodar(() => controlador.ListBibliotecaAlarme.Add(new ApontamentoAlarme(
            new IdentidadeApontamentoAlarme("Bico entupido", new DataHora(new DateTime(2026, 12, 10, 15, 0, 0))))));
        Assert.Equal("Bico entupido", alarmes.PaginacaoAlarmes[0].Name);
        Assert.Contains("Bico entupido", alarmes.TiposDeAlarme);

        // Clearing the full list leaves only the three summarized alarms, which fit on one page.
        app.Rodar(controlador.ListBibliotecaAlarme.Clear);
        Assert.Equal(new[] { "14:02", "11:48", "09:31" }, Horas(alarmes));
        Assert.Equal(1, alarmes.TotalPages);

        // After the screen is left, clearing the summarized list no longer reaches it and the
        // three rows stay.
        app.Tocar("ComandoVoltar");
        app.Rodar(controlador.ListBibliotecaAlarmeResumido.Clear);
        Assert.Equal(3, alarmes.PaginacaoAlarmes.Count);
    }

    [Fact]
    public void InformacaoDoSistema_MostraNumeroDeSerieEVersao()
    {
        // The version text is the assembly version of the screen's type, a space, then the last
        // update value from the machine data.
        var informacao = AbrirOperacao().Tocar("ComandoInformacaoSistema").Tela<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia>();

        Assert.Equal("SBX-7741-0192", informacao.NumeroSerieDispositivo);
        Assert.Equal($"{typeof(ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia).Assembly.GetName().Version} 2026-11-28",
            informacao.VersionInfo);
    }

    [Fact]
    public void InformacaoDoSistema_ConsultasQueFalhamDeixamVazio()
    {
        // Null serial and last update make both queries fail and each field stays empty; a bus
        // handler for ObterVersao that throws TimeoutException empties only the version, so the
        // two lookups fail independently.
        var informacao = AbrirOperacao(d =>
        {
            d.NumeroSerie = null;
            d.UltimaAtualizacao = null;
        }).Tocar("ComandoInformacaoSistema").Tela<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia>();

        Assert.Equal(string.Empty, informacao.NumeroSerieDispositivo);
        Assert.Equal(string.Empty, informacao.VersionInfo);

        var app = AbrirOperacao();
        app.Maquina.Bus.Registrar<ObterVersao, Result<Versao, AvisosVersao>>(_ => throw new TimeoutException());
        informacao = app.Tocar("ComandoInformacaoSistema").Tela<ModeloApresentacaoSistemaInformacaoPonteHVeiculoGuia>();
        Assert.Equal(("SBX-7741-0192", string.Empty), (informacao.NumeroSerieDispositivo, informacao.VersionInfo));
    }
}
