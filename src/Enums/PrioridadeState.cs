namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.Enums;

/// <summary>
/// Priority of an alarm status row.
/// </summary>
public enum PrioridadeState
{
    Baixa,
    Media,
    Alta,
}
