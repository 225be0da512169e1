/*
 * Carries one alarm's name, date, time and priority.
 */
namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.Models;

using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.Enums;

/// <summary>
/// Date and time are kept as separate strings.
/// </summary>
public record AlarmesStatus(string NomeDoAlarme, string Data, string Hora, PrioridadeState Prioridade);
