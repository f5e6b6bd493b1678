namespace Sydenor.Backend.Rewards { }
