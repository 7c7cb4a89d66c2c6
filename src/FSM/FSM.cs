// BossEnemy.cs imports `FSM`; the state machine itself lives in the global namespace, where every caller
// (NavagationEnemy imports nothing) finds it. This declaration gives the import its namespace.
namespace FSM
{
}
