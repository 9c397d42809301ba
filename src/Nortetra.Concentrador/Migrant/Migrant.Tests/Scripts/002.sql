insert into migrant values (1) on conflict do nothing;
