/*
 * Wraps one movement for a list row, showing its order and title and passing its order to a
 * command the caller supplies when the row is chosen.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class MovementViewModel : MvxViewModel
    {
        MovementModel _movement;
        IMvxAsyncCommand<int> _command;
 
        public MovementViewModel(MovementModel movement, IMvxAsyncCommand<int> command)
        {
            _movement = movement;
            _command = command;
            // The caller's async command is started with the movement's Order and is not awaited.
            NavigateToMovementCommand = new MvxCommand(() => { _command.Execute(_movement.Order); });
        }

        public int Order => _movement.Order;
        public string Title => _movement.Title;

        public IMvxCommand NavigateToMovementCommand { get; }
    }
}
