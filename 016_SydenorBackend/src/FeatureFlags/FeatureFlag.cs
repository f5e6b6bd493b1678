namespace Sydenor.Backend.FeatureFlags { }
